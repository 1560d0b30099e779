// Stands in for the Unity engine: the base of every engine object (UnityEngine.Object). A destroyed
// object compares equal to null, as in Unity.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject gameObject)
                return Serialization.CloneHierarchy(gameObject);
            if (original is Component component)
            {
                GameObject clone = Serialization.CloneHierarchy(component.gameObject);
                int index = component.gameObject.components.IndexOf(component);
                return clone.components[index];
            }
            return Serialization.CloneObject(original);
        }

        /// <summary>
        /// Destruction happens at once here, so the object compares equal to null straight away,
        /// whereas Unity defers Destroy until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            if (obj is GameObject gameObject)
                gameObject.DestroyHierarchy();
            else if (obj is Component component)
            {
                // A Transform goes only with its GameObject, as in Unity.
                if (!(component is Transform))
                    component.gameObject.RemoveComponent(component);
            }
            else
                obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) =>
            Simulation.All<Component>().FirstOrDefault(type.IsInstanceOfType);
    }
}
