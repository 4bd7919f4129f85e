// Replacement of UEx.Resources (UEx helper library, see README): resource loading over the engine's
// Resources, plus the per-scene assets: a scene's info ("SceneInfo/<level>/Info") and its loading
// image ("SceneInfo/<level>/Loading").
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UEx
{
    public static class Resources
    {
        public static Object Load(string path) { return UnityEngine.Resources.Load(path); }

        public static T Load<T>(string path) where T : Object { return UnityEngine.Resources.Load<T>(path); }

        public static Object[] LoadAll(string path, Type type) { return UnityEngine.Resources.LoadAll(path, type); }

        public static void UnloadAsset(Object asset)
        {
            if (asset != null) UnityEngine.Resources.UnloadAsset(asset);
        }

        /// <summary>The info asset of the level that is loaded now; null when it has none.</summary>
        public static T LoadMapInfo<T>() where T : Object { return LoadSceneInfo<T>(Application.loadedLevelName, false); }

        /// <summary>A scene's loading image (loadingScreen) or its info asset; null when it has none.</summary>
        public static T LoadSceneInfo<T>(string level, bool loadingScreen) where T : Object
        {
            if (string.IsNullOrEmpty(level)) return null;
            return Load<T>("SceneInfo/" + level + (loadingScreen ? "/Loading" : "/Info"));
        }
    }
}
