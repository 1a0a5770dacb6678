// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's registered builders on a
// later frame (see Engine), Single loads unload the others, Additive loads keep them.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.UnloadScene(sceneName);

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            if (scene.data == null || !scene.data.loaded) throw new ArgumentException("Scene is not valid or not loaded");
            go.MoveToScene(scene.data);
        }
    }
}
