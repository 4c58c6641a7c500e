// Stand-in for the Unity player loop (the Unity engine is not here): frames, Time, scenes; the host steps it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> s_SceneOps = new List<AsyncOperation>();
        internal static string s_PendingScene;
        internal static bool s_InFrame;
        static float s_FixedAccum;

        public static event Action Ticking;
        public static int FrameCount { get; private set; }
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;

        public static void Step(float deltaTime)
        {
            s_InFrame = true;
            try
            {
                FrameCount++;
                Time.Advance(deltaTime);
                RunStarts();
                s_FixedAccum += Time.deltaTime;
                float dt = Time.deltaTime;
                while (Time.fixedDeltaTime > 0 && s_FixedAccum >= Time.fixedDeltaTime)
                {
                    s_FixedAccum -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                }
                Time.deltaTime = dt;
                Broadcast("Update");
                Coroutines.Run();
                if (Ticking != null)
                    foreach (Action a in Ticking.GetInvocationList())
                        try { a(); } catch (Exception e) { Log.Exception(e); }
                Broadcast("LateUpdate");
                // Triggers are checked once per frame, after LateUpdate, whereas Unity sends
                // trigger messages from each physics step, right after FixedUpdate.
                Triggers.Check();
                ProcessDestroyQueue();
                SceneManager.Process();
                Lifecycle.Purge();
            }
            finally { s_InFrame = false; }
        }

        public static void RunFor(float seconds, float dt = 1f / 30)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
            for (int i = 0; i < n; i++) Step(dt);
        }

        public static void SetFocus(bool focus)
        {
            foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && mb.isActiveAndEnabled) Messages.Send(mb, "OnApplicationFocus", focus);
        }

        static void RunStarts()
        {
            bool progress = true;
            while (progress && Lifecycle.s_PendingStart.Count > 0)
            {
                progress = false;
                var list = Lifecycle.s_PendingStart.ToArray();
                Lifecycle.s_PendingStart.Clear();
                foreach (var mb in list)
                {
                    if (mb.m_Destroyed || mb.m_Started) continue;
                    if (!mb.m_On) { Lifecycle.s_PendingStart.Add(mb); continue; }
                    mb.m_Started = true;
                    progress = true;
                    Messages.Send(mb, "Start");
                }
            }
        }

        static void Broadcast(string msg)
        {
            foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_On && !mb.m_Destroyed) Messages.Send(mb, msg);
        }

        static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_DestroyQueue.FindAll(d => d.time <= Time.time);
                if (due.Count == 0) return;
                s_DestroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var d in due) Lifecycle.DestroyNow(d.obj);
            }
        }
    }

    public class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here this is stepped time: the sum of the deltaTime values the host passes in. Unity's
        /// realtimeSinceStartup is wall-clock time and is unaffected by timeScale or frame pacing.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 0.02 seconds with no setter, whereas Unity's fixedDeltaTime has the same
        /// default but can be assigned.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal string m_Scene;
        internal bool m_Activating;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            if (EngineLoop.s_InFrame) EngineLoop.s_PendingScene = sceneName;
            else Load(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_Scene = sceneName };
            EngineLoop.s_SceneOps.Add(op);
            return op;
        }

        // End of frame: a pending LoadScene, then async loads advance.
        internal static void Process()
        {
            if (EngineLoop.s_PendingScene != null)
            {
                var n = EngineLoop.s_PendingScene;
                EngineLoop.s_PendingScene = null;
                Load(n);
            }
            foreach (var op in EngineLoop.s_SceneOps.ToArray())
            {
                if (op.m_Activating)
                {
                    EngineLoop.s_SceneOps.Remove(op);
                    Load(op.m_Scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
                else if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.1f);
                else if (op.allowSceneActivation) op.m_Activating = true;
            }
        }

        static void Load(string name)
        {
            if (!EngineLoop.s_Scenes.TryGetValue(name, out var build))
            {
                Log.Error("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in Lifecycle.SceneObjects())
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroy) Lifecycle.DestroyNow(go);
            Lifecycle.Purge();
            try { build(); } catch (Exception e) { Log.Exception(e); }
        }
    }
}
