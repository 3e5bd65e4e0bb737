// Stand-in for Unity's drawn components and assets: Renderer, SpriteRenderer, Sprite, Font, TextAsset,
// Animator, ParticleSystem, ParticleSystemRenderer, LineRenderer, Canvas, CanvasGroup.
// Nothing is drawn: they keep the values the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public sealed class TextAsset : Object
    {
        readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text { get { return content; } }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    // Keeps the two end points of a line (the default position count).
    public sealed class LineRenderer : Renderer
    {
        readonly Vector3[] points = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    // No state machine: the parameters are only remembered. A trigger stays set (GetBool reads
    // true) because no transition consumes it.
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { bools[name] = true; }

        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }
    }

    // Nothing is emitted; isPlaying tells that Play was called while the object was active.
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (gameObject.activeInHierarchy) playing = true;
            if (withChildren) PlayBelow(transform);
        }

        static void PlayBelow(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                ParticleSystem ps = c.GetComponent<ParticleSystem>();
                if (ps != null && c.gameObject.activeInHierarchy) ps.playing = true;
                PlayBelow(c);
            }
        }
    }

    // A canvas of higher sortingOrder is drawn (and touched) in front.
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}
