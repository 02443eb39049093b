// Stand-in for the Unity engine (UnityEngine): Camera with orthographic and perspective projection; only a camera with a
// target texture draws (its renderers, into the texture's pixels).
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

        public int pixelWidth => (int)(rect.width * (targetTexture != null ? targetTexture.width : Screen.width));
        public int pixelHeight => (int)(rect.height * (targetTexture != null ? targetTexture.height : Screen.height));
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
        public Vector3 velocity => Vector3.zero;

        /// <summary>Half extents of the view at a distance along the camera's forward axis.</summary>
        Vector2 HalfExtents(float distance)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            return new Vector3(half.x == 0f ? 0.5f : local.x / half.x * 0.5f + 0.5f, half.y == 0f ? 0.5f : local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            var local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(pixelRect.x + p.x * pixelWidth, pixelRect.y + p.y * pixelHeight, p.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                position.z = nearClipPlane;
                return new Ray(ScreenToWorldPoint(position), transform.forward);
            }
            position.z = 1f;
            return new Ray(transform.position, ScreenToWorldPoint(position) - transform.position);
        }

        /// <summary>Renders once: the scripts on the camera's object get OnPreRender, and render hooks run for it.</summary>
        public void Render()
        {
            foreach (Component c in gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Host.Message(mb, "OnPreRender", null);
            Rendered?.Invoke(this);
        }

        /// <summary>Raised when a camera renders on demand, and each frame for the active cameras with a target texture
        /// (render-texture stand-ins fill their pixels here).</summary>
        public static event System.Action<Camera> Rendered;

        static Camera() => Host.Render += () =>
        {
            foreach (Camera cam in allCameras)
                if (cam.targetTexture != null) Rendered?.Invoke(cam);
        };
    }
}
