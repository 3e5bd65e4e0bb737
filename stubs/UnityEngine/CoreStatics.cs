// Stand-in for Unity's UnityEngine statics: Random, Time, Input and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // Integer range: min inclusive, max exclusive (min when max <= min).
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return rng.Next(min, max);
        }

        // Float range: both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (float)(rng.NextDouble() * (max - min));
        }
    }

    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal const float FixedStep = 0.02f;

        static float scale = 1f;
        internal static double now;
        internal static float frameDelta;
        internal static bool inFixedStep;
        internal static int frames;

        // Scaled time of the current frame (fixedDeltaTime inside FixedUpdate, as the engine does).
        public static float deltaTime { get { return inFixedStep ? FixedStep : frameDelta; } }

        public static float timeScale
        {
            get { return scale; }
            set
            {
                if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative");
                scale = value;
            }
        }

        internal static void Clear()
        {
            scale = 1f;
            now = 0;
            frameDelta = 0f;
            inFixedStep = false;
            frames = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        // True during the frame after the host pressed the key.
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void Clear()
        {
            pressed.Clear();
            down.Clear();
            multiTouchEnabled = true;
        }
    }
}
