// Stand-in for the Unity engine: Camera (keeps its settings, renders nothing) with screen/viewport/world conversions done by plain projection maths.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Camera, which renders nothing here: it keeps its settings, converts points
    /// with plain perspective or orthographic projection through the transform, sizes its viewport
    /// from the target texture or the screen, and sends mouse messages from the main camera once a
    /// frame.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum OpaqueSortMode { Default = 0, FrontToBack = 1, NoDistanceSort = 2 }
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }

    public sealed class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left = 0, Right = 1, Mono = 2 }

        private float m_OrthographicSize = 5f;
        private float m_FieldOfView = 60f;
        private float m_Aspect = -1f;
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public bool orthographic { get; set; }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public DepthTextureMode depthTextureMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public OpaqueSortMode opaqueSortMode { get; set; }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * TargetWidth, m_Rect.y * TargetHeight, m_Rect.width * TargetWidth, m_Rect.height * TargetHeight); }
            set { m_Rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }
        public int pixelWidth { get { return Mathf.RoundToInt(m_Rect.width * TargetWidth); } }
        public int pixelHeight { get { return Mathf.RoundToInt(m_Rect.height * TargetHeight); } }
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }
        /// <summary>
        /// Always zero here, where Unity reports how fast the camera is moving.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } }

        private float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public void ResetAspect() { m_Aspect = -1f; }

        /// <summary>
        /// Always null here, because nothing is ever rendered.
        /// </summary>
        public static Camera current { get { return null; } }

        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                for (int i = 0; i < all.Length; i++)
                    if (all[i].CompareTag("MainCamera")) return all[i];
                // Scenes are not loaded from files here, so an untagged camera stands in when none carries the tag.
                return all.Length > 0 ? all[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                Camera[] found = Object.FindObjectsOfType<Camera>();
                List<Camera> list = new List<Camera>();
                for (int i = 0; i < found.Length; i++)
                    if (found[i] != null && found[i].isActiveAndEnabled) list.Add(found[i]);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        public static int GetAllCameras(Camera[] cameras)
        {
            Camera[] all = allCameras;
            int n = Mathf.Min(all.Length, cameras.Length);
            for (int i = 0; i < n; i++) cameras[i] = all[i];
            return n;
        }

        /// <summary>
        /// Empty here, so nothing is drawn.
        /// </summary>
        public void Render() { }

        private static GameObject s_MouseOver;
        private static GameObject s_MouseDown;
        private static int s_MouseFrame = -1;

        // Unity's mouse messages for objects with colliders (OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton), sent once a frame from the main camera.
        private void Update()
        {
            if (s_MouseFrame == Time.frameCount || main != this) return;
            s_MouseFrame = Time.frameCount;
            Vector3 mouse = Input.mousePosition;
            GameObject hit = null;
            Vector3 world = ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, Mathf.Abs(transform.position.z)));
            Collider2D c2 = Physics2D.OverlapPoint(new Vector2(world.x, world.y));
            if (c2 != null) hit = c2.gameObject;
            else
            {
                RaycastHit h3;
                if (Physics.Raycast(ScreenPointToRay(mouse), out h3)) hit = h3.collider.gameObject;
            }
            if (hit != s_MouseOver)
            {
                if (s_MouseOver != null) s_MouseOver.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
                s_MouseOver = hit;
                if (hit != null) hit.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
            }
            if (hit != null) hit.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                s_MouseDown = hit;
                hit.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            else if (Input.GetMouseButton(0) && s_MouseDown != null)
            {
                s_MouseDown.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && s_MouseDown != null)
            {
                GameObject down = s_MouseDown;
                s_MouseDown = null;
                down.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                if (down == hit) down.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            }
        }
        /// <summary>
        /// Copies only the fields below, where Unity's CopyFrom copies every camera setting and
        /// also the transform.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            orthographicSize = other.orthographicSize;
            orthographic = other.orthographic;
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            backgroundColor = other.backgroundColor;
            clearFlags = other.clearFlags;
            cullingMask = other.cullingMask;
            depth = other.depth;
            rect = other.rect;
        }

        // Half extents of the view at distance z in front of the camera.
        private Vector2 HalfExtents(float z)
        {
            float halfHeight = orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float vx = half.x != 0f ? local.x / (2f * half.x) + 0.5f : 0.5f;
            float vy = half.y != 0f ? local.y / (2f * half.y) + 0.5f : 0.5f;
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.width != 0f ? (position.x - pr.x) / pr.width : 0f, pr.height != 0f ? (position.y - pr.y) / pr.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        /// <summary>
        /// The eye argument is ignored here.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position, MonoOrStereoscopicEye eye) { return ScreenToWorldPoint(position); }
        public Vector3 WorldToScreenPoint(Vector3 position, MonoOrStereoscopicEye eye) { return WorldToScreenPoint(position); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, (far - transform.position).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
