// Stand-in for UnityEngine.SceneManagement (engine): scenes have no content; a load makes the named scene active on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;
        internal int index;

        public string name => sceneName;
        public int buildIndex => index;
        public bool IsValid() => sceneName != null;
    }

    public static class SceneManager
    {
        /// <summary>Stand-in only: the scenes of the build, by name; the start program fills it.</summary>
        public static List<string> BuildScenes = new List<string>();

        class Pending
        {
            public Scene scene;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static Scene? active;
        static readonly List<Pending> pending = new List<Pending>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static Scene Make(string name) => new Scene { sceneName = name, index = BuildScenes.IndexOf(name) };

        /// <summary>Before any load: BuildScenes[0] if set.</summary>
        public static Scene GetActiveScene() => active ?? Make(BuildScenes.Count > 0 ? BuildScenes[0] : "");

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(sceneBuildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildScenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return LoadSceneAsync(BuildScenes[sceneBuildIndex], mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any name is queued, even one absent from BuildScenes, and its buildIndex is then -1.
            // Unity instead logs an error and returns null for a scene missing from the build
            // settings.
            var p = new Pending { scene = Make(sceneName), mode = mode, operation = new AsyncOperation() };
            pending.Add(p);
            return p.operation;
        }

        // At the start of a frame: the requested scenes become active, in order.
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.operation.allowSceneActivation)
                {
                    p.operation.progress = 0.9f;
                    break;
                }
                pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                {
                    foreach (var g in Engine.LiveObjects())
                        if (g.transform.parent == null && !g.dontDestroyOnLoad && !Resources.IsPrefab(g)) Engine.DestroyNow(g);
                    active = p.scene;
                }
                p.operation.Complete();
                if (sceneLoaded != null)
                    foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                        try { handler(p.scene, p.mode); } catch (Exception e) { Debug.LogException(e); }
                foreach (var mb in Engine.behaviours.ToArray())
                    if (!mb.destroyed && mb.isActiveAndEnabled) Engine.Call(mb, "OnLevelWasLoaded", p.scene.buildIndex);
            }
        }

        internal static void Reset()
        {
            active = null;
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
