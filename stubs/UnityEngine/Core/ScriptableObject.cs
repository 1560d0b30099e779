// Stands in for the Unity engine: data assets (UnityEngine.ScriptableObject).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>
        /// Sends no Awake or OnEnable, unlike Unity.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(asset);
            return asset;
        }
    }
}
