// Stands in for Unity's engine: UnityEngine.SceneManagement (scenes are empty: their contents are not written).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded = true;
    }

    public struct Scene
    {
        internal SceneData data;

        public string name => data?.name;

        public bool IsValid() => data != null && SceneManager.Loaded.Contains(data);
    }

    public class SceneManager
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData ActiveSceneData;
        private static SceneData dontDestroyScene;
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> Requests = new List<(string, LoadSceneMode, AsyncOperation)>();

        // The player starts with one empty scene loaded, as the host's first scene.
        static SceneManager() => Reset();

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroyScene == null)
                {
                    dontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
                    Loaded.Add(dontDestroyScene);
                }
                return dontDestroyScene;
            }
        }

        // For the host: the scene that the last single-mode load made active.
        public static Scene GetActiveScene() => new Scene { data = ActiveSceneData };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        // As in the engine, the load completes at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Requests.Add((sceneName, mode, null));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Requests.Add((sceneName, LoadSceneMode.Single, operation));
            return operation;
        }

        public static Scene CreateScene(string sceneName)
        {
            // As in the engine, a second loaded scene of the same name is refused.
            if (Loaded.Any(s => s.name == sceneName)) throw new System.ArgumentException("A scene named " + sceneName + " already exists.");
            var scene = new SceneData { name = sceneName };
            Loaded.Add(scene);
            return new Scene { data = scene };
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A child object or an unloaded scene is ignored silently in this stub; Unity moves
            // only root objects into a valid loaded scene and raises an error otherwise.
            if (go.transform.parent != null || scene.data == null || !scene.data.loaded) return;
            go.sceneData = scene.data;
            PlayerLoop.RefreshActivation(go);
        }

        internal static void Reset()
        {
            Loaded.Clear();
            Requests.Clear();
            dontDestroyScene = null;
            ActiveSceneData = new SceneData { name = "Scene" };
            Loaded.Add(ActiveSceneData);
        }

        // Called once a frame: asynchronous loads make progress over a few frames, then complete.
        internal static void Progress(bool endOfFrame)
        {
            foreach (var request in Requests.ToArray())
            {
                var operation = request.operation;
                if (operation == null ? !endOfFrame : endOfFrame) continue;
                if (operation != null && operation.progressValue < 0.9f)
                {
                    operation.progressValue = System.Math.Min(0.9f, operation.progressValue + 0.3f);
                    continue;
                }
                Requests.Remove(request);
                Load(request.name, request.mode);
                if (operation != null)
                {
                    operation.progressValue = 1f;
                    operation.done = true;
                }
            }
        }

        /// <summary>
        /// Any name loads here, as an empty scene; Unity loads only scenes added to the build and
        /// logs an error for others.
        /// </summary>
        private static void Load(string sceneName, LoadSceneMode mode)
        {
            var scene = new SceneData { name = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.Where(s => s != dontDestroyScene).ToList())
                {
                    foreach (var go in PlayerLoop.Objects.Where(o => o.transform.parent == null && o.sceneData == old).ToList())
                        Object.Destroy(go);
                    Loaded.Remove(old);
                }
                ActiveSceneData = scene;
            }
            Loaded.Add(scene);
        }
    }
}
