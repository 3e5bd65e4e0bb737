// Stand-in for Unity's UnityEngine.EventSystems (pointer event data and handler interfaces).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    // Made by StandIn.Engine.Tap / Drag; positions are screen pixels, origin bottom left.
    public class PointerEventData
    {
        internal PointerEventData()
        {
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    // Implemented by the scripts; no stand-in input sends pointer-exit.
    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
