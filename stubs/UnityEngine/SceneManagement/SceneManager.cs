// Stand-in for UnityEngine.SceneManagement's SceneManager: scenes are code builders registered with the Driver.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(World.Active); }

        // A scene still loading asynchronously is valid but not loaded yet.
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in World.Loaded)
            {
                if (s.name == name) return new Scene(s);
            }
            return new Scene(World.FindPending(name));
        }

        // Takes effect at the end of the current frame (or at the start of the next one if called between frames).
        public static void LoadScene(string sceneName)
        {
            World.QueueLoad(sceneName, LoadSceneMode.Single, null);
        }

        // Takes effect on the next frame; the operation is done after that.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            if (World.QueueLoad(sceneName, mode, operation) == null) return null;
            return operation;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded == null) return;
            foreach (Delegate d in sceneLoaded.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)d)(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
