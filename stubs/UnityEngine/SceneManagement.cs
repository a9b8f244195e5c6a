// Stand-in for Unity's UnityEngine.SceneManagement: scenes are actions that build their objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => GameObject.roots.ToArray();
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scenes in the build, by name.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;

        public static Scene GetActiveScene() => new Scene();

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            var scene = Scenes[pending];
            pending = null;
            foreach (var root in GameObject.roots.Where(r => !r.kept).ToArray())
                Object.DestroyImmediate(root);
            scene();
        }
    }
}
