// Stands in for the Unity engine: scene objects (UnityEngine.GameObject), their components and their
// activation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Simulation.objects.Add(this);
            foreach (Type type in components)
                AddComponent(type);
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Compares the strings only, so a tag that is not defined gives false in this stub, unlike
        /// Unity, which reports an error.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Simulation.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed)
                return;
            List<GameObject> hierarchy = Hierarchy().Where(o => o.activeInHierarchy != value).ToList();
            _activeSelf = value;
            foreach (GameObject o in hierarchy.Where(o => o.activeInHierarchy == value))
                foreach (Component c in o.components.ToArray())
                    if (value)
                        c.Activate();
                    else
                    {
                        c.Deactivate();
                        if (c is MonoBehaviour m)
                            m.StopAllCoroutines();
                    }
        }

        /// <summary>This object and its descendants, parents first.</summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject o in child.gameObject.Hierarchy())
                    yield return o;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(transform) ? transform : ReplaceTransform(type);

            var component = (Component)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(component);
            Attach(component);
            if (activeInHierarchy)
                component.Activate();
            return component;
        }

        private Transform ReplaceTransform(Type type)
        {
            var replacement = (Transform)Activator.CreateInstance(type, true);
            replacement.CopyFrom(transform);
            components[components.IndexOf(transform)] = replacement;
            replacement.owner = this;
            transform.destroyed = true;
            transform = replacement;
            return replacement;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy().Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        internal void RemoveComponent(Component component)
        {
            if (activeInHierarchy)
                component.Deactivate();
            if (component.awoken && component is Behaviour b)
                b.Message("OnDestroy");
            if (component is MonoBehaviour m)
                m.StopAllCoroutines();
            components.Remove(component);
            component.destroyed = true;
        }

        internal void DestroyHierarchy()
        {
            foreach (GameObject o in Hierarchy().Reverse().ToList())
            {
                foreach (Component c in o.components.ToArray())
                    if (!(c is Transform))
                        o.RemoveComponent(c);
                o.destroyed = true;
                o.transform.destroyed = true;
                Simulation.objects.Remove(o);
            }
            transform.SetParent(null);
        }

        /// <summary>Sends a physics message to every MonoBehaviour here, enabled or not, as Unity does.</summary>
        internal void SendToBehaviours(string message, object argument)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed)
                    m.Message(message, argument);
        }
    }
}
