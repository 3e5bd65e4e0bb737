// Stand-in for the Unity player itself: the host API that loads the scene, runs frames and feeds keys.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    public static partial class Engine
    {
        static readonly List<Action> later = new List<Action>();

        public static bool QuitRequested;
        public static readonly List<string> Sounds = new List<string>();
        public static readonly List<string> Events = new List<string>();
        // Text of every exception a script message, coroutine, Invoke or Later action threw.
        public static readonly List<string> Errors = new List<string>();

        public static event Action<float> Ticked;
        public static event Action Resetting;

        // Every live object: roots in creation order, each followed by its children, depth first.
        public static IEnumerable<GameObject> Objects { get { return Core.AllObjects(); } }

        // Awake then OnEnable on every active component, in hierarchy order.
        public static void Load()
        {
            if (!Core.loaded) Core.Load();
        }

        // One frame of 1/60 s (scaled by Time.timeScale).
        public static void Frame() { Core.Frame(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++) Frame();
        }

        // Input.GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        public static void Later(Action a) { lock (later) later.Add(a); }

        public static void Reset()
        {
            Core.Reset();
            lock (later) later.Clear();
            Sounds.Clear();
            Events.Clear();
            Errors.Clear();
            QuitRequested = false;
            Action r = Resetting;
            if (r != null) r();
        }

        internal static void RunLater()
        {
            Action[] due;
            lock (later)
            {
                due = later.ToArray();
                later.Clear();
            }
            foreach (Action a in due) Guard(a);
        }

        internal static void RaiseTicked(float dt)
        {
            Action<float> t = Ticked;
            if (t == null) return;
            foreach (Action<float> h in t.GetInvocationList()) Guard(() => h(dt));
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Core.Report(e);
            }
        }
    }
}
