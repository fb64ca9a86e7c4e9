// The engine stand-in's driver for the host and the tests: scenes as code builders, prefab templates, frames, input.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Driver
    {
        public const float FrameTime = 1f / 60f;

        static double s_fixedAccumulator;

        // Other stand-ins with static state subscribe (from a static constructor) to clear it.
        internal static event Action ResetHooks;

        // Destroys every object (scene, DontDestroyOnLoad, prefab templates), clears pending loads, invokes and
        // coroutines, resets Time, Input, Random (seed 0) and the stand-ins' static state, and points PlayerPrefs
        // at prefsPath (loading what the file holds).
        public static void Reset(string prefsPath)
        {
            World.Reset();
            Time.Reset();
            s_fixedAccumulator = 0;
            Input.ResetState();
            Random.InitState(0);
            SceneManager.ClearHandlers();
            ResetHooks?.Invoke();
            PlayerPrefs.UseFile(prefsPath);
        }

        // build() creates the scene's GameObjects.
        public static void RegisterScene(string name, Action build)
        {
            World.Builders[name] = build;
        }

        // Loads now, as SceneManager.LoadScene does when its turn comes.
        public static void LoadScene(string name)
        {
            if (!World.Builders.ContainsKey(name)) throw new ArgumentException("No scene builder registered for '" + name + "'.");
            World.Load(new SceneData { name = name }, LoadSceneMode.Single);
        }

        // An inert template root outside every scene: no lifecycle runs on it or on what is parented under it.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.sceneData = World.Prefabs;
            return go;
        }

        // One frame of FrameTime (scaled by Time.timeScale): Start for components not yet started, FixedUpdate
        // steps (each followed by the physics step), Update, Invoke timers, coroutines, LateUpdate, deferred
        // Destroys, then the scene loads asked for during the frame.
        public static void Frame()
        {
            Time.BeginFrame();
            World.ProcessLoads(true);
            World.InFrame = true;
            try
            {
                World.RunStarts();

                s_fixedAccumulator += Time.s_deltaTime;
                while (Time.fixedDeltaTime > 0f && s_fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
                {
                    s_fixedAccumulator -= Time.fixedDeltaTime;
                    Time.s_inFixedUpdate = true;
                    try
                    {
                        World.RunMessage("FixedUpdate");
                        Physics2DSimulation.Step(Time.fixedDeltaTime);
                    }
                    finally
                    {
                        Time.s_inFixedUpdate = false;
                    }
                }

                World.RunMessage("Update");
                World.RunInvokes();
                World.RunCoroutines();
                World.RunMessage("LateUpdate");
                World.ProcessEndOfFrame();
                World.ProcessLoads(false);
                Input.EndFrame();
            }
            finally
            {
                World.InFrame = false;
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        // Input.GetAxis(axis) returns value until changed.
        public static void SetAxis(string axis, float value) { Input.SetAxisValue(axis, value); }

        // GetKeyDown(key) is true during the next frame, GetKeyUp(key) during the one after.
        public static void PressKey(KeyCode key) { Input.PressKey(key); }
    }
}
