// Stands in for the Unity engine: animator parameters (UnityEngine.Animator).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        private T Get<T>(string name) => parameters.TryGetValue(name, out object value) && value is T t ? t : default;

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;

        public float GetFloat(string name) => Get<float>(name);
        public int GetInteger(string name) => Get<int>(name);

        /// <summary>A bool parameter, or whether a trigger is set.</summary>
        public bool GetBool(string name) => Get<bool>(name);

        /// <summary>Puts every parameter back to its default.</summary>
        public void Rebind() => parameters.Clear();
    }
}
