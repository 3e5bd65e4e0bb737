// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Button, Slider, ScrollRect, CanvasScaler).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        string m_Text = "";

        // Null is kept as "".
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        // Listeners are added at run time, so a copy made by Instantiate starts with none.
        readonly UnityEvent m_OnClick = new UnityEvent();

        public UnityEvent onClick { get { return m_OnClick; } }

        // What a completed tap does: nothing unless the button is active, enabled and interactable.
        internal void Press()
        {
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float m_Value;
        readonly UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged { get { return m_OnValueChanged; } }

        // Clamped to 0..1 (the slider's minValue..maxValue); listeners hear only real changes.
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        Vector2 m_Normalized = new Vector2(0f, 1f);
        readonly UnityEvent<Vector2> m_OnValueChanged = new UnityEvent<Vector2>();

        public UnityEvent<Vector2> onValueChanged { get { return m_OnValueChanged; } }

        // 1 is the top of the content, 0 the bottom; a change raises onValueChanged with the
        // normalised position.
        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_Normalized.y) return;
                m_Normalized = new Vector2(m_Normalized.x, v);
                m_OnValueChanged.Invoke(m_Normalized);
            }
        }

        // Nothing scrolls on its own here (no touch inertia), so there is no movement to stop.
        public void StopMovement()
        {
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
