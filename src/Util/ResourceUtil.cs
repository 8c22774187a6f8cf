/*
 * Wraps Resources.Load with three ways of handling a missing asset. TryLoad returns null silently.
 * Load logs a warning naming the type and path and still returns null. Instantiate throws rather
 * than cloning a missing asset.
 */
using System;
using UnityEngine;

namespace Valvara.Util
{

    public static class ResourceUtil
    {

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            T asset = TryLoad<T>(path);
            if (asset == null)
            {
                Debug.LogWarning("Resource of type " + typeof(T).Name + " not found: " + path);
            }
            return asset;
        }

        public static T TryLoad<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        public static T Instantiate<T>(string path) where T : UnityEngine.Object
        {
            T asset = TryLoad<T>(path);
            if (asset == null)
            {
                throw new Exception("Trying to instantiate " + typeof(T).Name + " that doesn't exist: " + path);
            }
            // Returns a new copy of the loaded asset rather than the asset itself.
            return UnityEngine.Object.Instantiate<T>(asset);
        }

    }
}
