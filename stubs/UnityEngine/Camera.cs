// Stand-in for Unity's Camera, Screen and Canvas: an orthographic camera's point conversions on a screen of a set size; nothing is drawn.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.LiveObjects())
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        /// <summary>
        /// The camera's rotation and the orthographic flag are ignored, so every camera converts as
        /// an unrotated orthographic one. Unity applies the rotation and perspective.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour { }
}
