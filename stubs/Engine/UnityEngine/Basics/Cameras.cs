// Stand-in for UnityEngine's Camera, Canvas and RectTransformUtility (the Unity engine is not here): screen and world map one to one on x and y.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    /// <summary>
    /// Unity's enum also has ScreenSpaceOverlay (0) and WorldSpace (2); here only ScreenSpaceCamera
    /// is named, so a new Canvas's renderMode is 0 without a name.
    /// </summary>
    public enum RenderMode { ScreenSpaceCamera = 1 }

    public class Canvas : Behaviour
    {
        private RenderMode m_RenderMode;
        private Camera m_WorldCamera;
        private int m_SortingOrder;
        private string m_SortingLayerName = "Default";

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 p = cam != null ? cam.WorldToScreenPoint(worldPoint) : worldPoint;
            return new Vector2(p.x, p.y);
        }

        // Local point = screen point minus the rect's world position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 pos = rect.position;
            // cam and the rect's rotation and scale are ignored, and the result is always true;
            // Unity projects through cam onto the rect's plane and returns false when the point
            // cannot reach it.
            localPoint = new Vector2(screenPoint.x - pos.x, screenPoint.y - pos.y);
            return true;
        }

        // Inside the rect's world corners.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // cam is ignored here, while Unity maps the point through it before the test.
            Vector3[] c = new Vector3[4];
            rect.GetWorldCorners(c);
            float minX = Mathf.Min(c[0].x, c[2].x), maxX = Mathf.Max(c[0].x, c[2].x);
            float minY = Mathf.Min(c[0].y, c[2].y), maxY = Mathf.Max(c[0].y, c[2].y);
            return screenPoint.x >= minX && screenPoint.x <= maxX && screenPoint.y >= minY && screenPoint.y <= maxY;
        }
    }
}
