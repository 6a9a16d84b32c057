// Stand-in for UnityEngine (Unity engine): the runtime that the host and tests drive (not Unity API): frames, simulated time, posted work.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly List<Task> tracked = new List<Task>();

        internal static bool InEndOfFrame;

        public static bool QuitRequested { get; set; }

        public static Vector3 Acceleration { get; set; }

        public static Vector3 Pointer { get; set; }

        public static string ResourcesPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static void Reset(string persistentDataPath)
        {
            WaitForTracked();
            World.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.ResetAll();
            Input.ResetAll();
            Action ignored;
            while (posted.TryDequeue(out ignored))
            {
            }
            Time.ResetAll();
            Random.InitState(0);
            QuitRequested = false;
            Acceleration = Vector3.zero;
            Pointer = Vector3.zero;
            InEndOfFrame = false;
            Application.ResetAll(persistentDataPath);
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        public static void Track(Task task)
        {
            lock (tracked)
            {
                tracked.Add(task);
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void Run(float seconds)
        {
            double end = Time.unscaledTimeValue + seconds - 1e-6;
            while (Time.unscaledTimeValue < end)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            WaitForTracked();
            Input.BeginFrame();
            Action action;
            while (posted.TryDequeue(out action))
            {
                Guard(action);
            }
            Lifecycle.RunStarts();
            // Here the fixed step runs exactly once per frame while timeScale is above zero; Unity
            // runs it as many times as fixed steps have passed, which may be none or several in
            // one frame.
            if (Time.timeScale > 0f)
            {
                Time.inFixedUpdate = true;
                Lifecycle.Broadcast("FixedUpdate");
                Rigidbody.Simulate(Time.deltaTime);
                Coroutines.Resume(Coroutine.Phase.Fixed);
                Time.inFixedUpdate = false;
            }
            Lifecycle.Broadcast("Update");
            Invokes.RunDue();
            Coroutines.Resume(Coroutine.Phase.Update);
            Lifecycle.Broadcast("LateUpdate");
            InEndOfFrame = true;
            Coroutines.Resume(Coroutine.Phase.EndOfFrame);
            InEndOfFrame = false;
            World.ProcessPendingDestroy();
            SceneManager.ProcessPendingLoad();
            Time.Advance();
        }

        private static void WaitForTracked()
        {
            Task[] tasks;
            lock (tracked)
            {
                tasks = tracked.ToArray();
                tracked.Clear();
            }
            if (tasks.Length == 0)
            {
                return;
            }
            try
            {
                Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
            }
            catch (AggregateException)
            {
            }
        }

        // Runs a call as Unity runs a script's code: what it throws is logged and the program goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
