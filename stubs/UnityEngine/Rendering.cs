// Stand-in for Unity's drawn components and assets: Renderer, SpriteRenderer, Sprite, Font, TextAsset,
// Animator, ParticleSystem, ParticleSystemRenderer, LineRenderer, Canvas, CanvasGroup.
// Nothing is drawn: they keep the values the scripts set.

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
    }

    // No state machine: the parameters are ignored.
    public sealed class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
    }

    // Nothing is emitted.
    public sealed class ParticleSystem : Component
    {
        public void Play() { Play(true); }

        public void Play(bool withChildren) { }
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
