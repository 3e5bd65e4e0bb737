// Stand-in for the Unity event system's touch delivery: the host's Tap and Drag.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Engine
    {
        const int DragSteps = 10;

        // Taps go (as the event system sends them) to the nearest receiver on go or its ancestors:
        // an active, enabled Button is pressed (onClick runs if it is interactable); otherwise
        // pointer down and then pointer up go to the nearest enabled handlers of each kind.
        // go is the raycast hit; the position is its screen point.
        public static void Tap(GameObject go)
        {
            if (!Hit(go)) return;
            PointerEventData data = Pointer(go);
            Button button = Nearest<Button>(go);
            if (button != null)
            {
                button.Press();
                return;
            }
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) h.OnPointerDown(data);
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) h.OnPointerUp(data);
        }

        // Down at go's screen point, ten drag events moving dx pixels to the right in total
        // (left if negative), end-drag and up at the last point. A Button is never clicked by a drag.
        public static void Drag(GameObject go, float dx)
        {
            if (!Hit(go)) return;
            PointerEventData data = Pointer(go);
            Vector2 start = data.position;
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) h.OnPointerDown(data);
            for (int i = 1; i <= DragSteps; i++)
            {
                data.position = start + new Vector2(dx * i / DragSteps, 0f);
                foreach (IDragHandler h in Handlers<IDragHandler>(go)) h.OnDrag(data);
            }
            foreach (IEndDragHandler h in Handlers<IEndDragHandler>(go)) h.OnEndDrag(data);
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) h.OnPointerUp(data);
        }

        // As the engine's raycast: an object scaled to zero (by its own scale or an ancestor's) is not
        // hit, and a touch is swallowed by an active Image stretched over the whole screen (a tap
        // blocker) drawn in front of the object. Drawing order: the canvas's sortingOrder, then the
        // hierarchy (a later sibling and all under it in front), so go's ancestors are behind it.
        static bool Hit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
            }
            List<GameObject> all = new List<GameObject>(Objects);
            int at = all.IndexOf(go), order = SortingOrder(go);
            for (int i = 0; i < all.Count; i++)
            {
                Image image = all[i].GetComponent<Image>();
                RectTransform rt = all[i].GetComponent<RectTransform>();
                if (image == null || !image.isActiveAndEnabled || rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.one) continue;
                int o = SortingOrder(all[i]);
                if (o > order || (o == order && i > at)) return false;
            }
            return true;
        }

        static int SortingOrder(GameObject go)
        {
            Canvas canvas = Nearest<Canvas>(go);
            return canvas != null ? canvas.sortingOrder : 0;
        }

        // An object under a Canvas is on the overlay (world = screen pixels); others are seen by
        // the main camera.
        static PointerEventData Pointer(GameObject go)
        {
            Camera cam = Nearest<Canvas>(go) != null ? null : Camera.main;
            Vector2 p = RectTransformUtility.WorldToScreenPoint(cam, go.transform.position);
            PointerEventData data = new PointerEventData();
            data.position = p;
            data.pressPosition = p;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go };
            return data;
        }

        static T Nearest<T>(GameObject go) where T : Behaviour
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null && c.isActiveAndEnabled) return c;
            }
            return null;
        }

        // Every enabled component handling T on the nearest object (go or an ancestor) that has one.
        // An active, enabled Button on the way catches pointer down and up (not drags), so nothing
        // further up receives them.
        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> found = new List<T>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    Behaviour b = h as Behaviour;
                    if (b == null || b.isActiveAndEnabled) found.Add(h);
                }
                if (found.Count > 0) break;
                if (typeof(T) != typeof(IPointerDownHandler) && typeof(T) != typeof(IPointerUpHandler)) continue;
                Button button = t.GetComponent<Button>();
                if (button != null && button.isActiveAndEnabled) break;
            }
            return found;
        }
    }
}
