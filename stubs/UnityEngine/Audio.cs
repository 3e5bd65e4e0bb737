// Stand-in for Unity's audio: AudioClip and AudioSource. Nothing is heard: what plays is recorded
// into StandIn.Engine.Sounds as "clip@volume".
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Play time in seconds (0 for a clip without data): a non-looping Play ends after it.
        internal float seconds;
    }

    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        float m_Volume = 1f;
        bool playing;
        bool paused;
        float elapsed;

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Ticked += Tick;
            StandIn.Engine.Resetting += sounding.Clear;
        }

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying { get { return playing && !paused && isActiveAndEnabled; } }

        // Starts the clip from its beginning (again, if it was playing).
        public void Play()
        {
            if (!isActiveAndEnabled || clip == null) return;
            playing = true;
            paused = false;
            elapsed = 0f;
            if (!sounding.Contains(this)) sounding.Add(this);
            Record(clip, m_Volume);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            sounding.Remove(this);
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        // Plays the clip once on top of whatever this source plays.
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled || clip == null) return;
            Record(clip, m_Volume * volumeScale);
        }

        static void Record(AudioClip c, float v)
        {
            StandIn.Engine.Sounds.Add(c.name + "@" + v.ToString("F2", CultureInfo.InvariantCulture));
        }

        // Sound runs in real time: one frame is 1/60 s whatever Time.timeScale is.
        static void Tick(float scaledDelta)
        {
            foreach (AudioSource s in sounding.ToArray())
            {
                if (s == null || !s.isActiveAndEnabled)
                {
                    s.playing = false;
                    s.paused = false;
                    sounding.Remove(s);
                    continue;
                }
                if (s.paused || s.loop) continue;
                s.elapsed += 1f / 60f;
                if (s.clip == null || s.elapsed >= s.clip.seconds) s.Stop();
            }
        }
    }
}
