// Stand-in for Unity's Camera and RectTransformUtility. The camera is orthographic and looks along
// +z without rotation; screen points are pixels with the origin at the bottom left.
// A null camera means a screen-space overlay canvas: world x/y are already screen pixels.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in StandIn.Engine.Objects)
                {
                    if (go.tag != "MainCamera") continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        // Screen point of a world point; z is the distance in front of the camera.
        internal Vector3 WorldToScreen(Vector3 world)
        {
            Vector3 eye = transform.position;
            float halfH = orthographicSize;
            float halfW = orthographicSize * aspect;
            return new Vector3(
                (world.x - eye.x) / halfW * (Screen.width / 2f) + Screen.width / 2f,
                (world.y - eye.y) / halfH * (Screen.height / 2f) + Screen.height / 2f,
                world.z - eye.z);
        }

        // World point of a screen point at distance z in front of the camera.
        internal Vector3 ScreenToWorld(Vector3 screen)
        {
            Vector3 eye = transform.position;
            float halfH = orthographicSize;
            float halfW = orthographicSize * aspect;
            return new Vector3(
                (screen.x - Screen.width / 2f) / (Screen.width / 2f) * halfW + eye.x,
                (screen.y - Screen.height / 2f) / (Screen.height / 2f) * halfH + eye.y,
                screen.z + eye.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreen(worldPoint);
        }

        // Where the screen point meets the rectangle's plane (taken as facing the camera).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect.position.z;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
                return true;
            }
            Vector3 w = cam.ScreenToWorld(new Vector3(screenPoint.x, screenPoint.y, 0f));
            worldPoint = new Vector3(w.x, w.y, z);
            return true;
        }
    }
}
