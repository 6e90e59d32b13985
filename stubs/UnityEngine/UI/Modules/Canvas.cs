// Stand-in for the Unity engine: Canvas, CanvasGroup and CanvasRenderer (UIModule); they keep their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16
    }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases willRenderCanvases;

        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private float m_ScaleFactor = 1f;
        private float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                while (p != null)
                {
                    if (p.GetComponent<Canvas>() != null) return false;
                    p = p.parent;
                }
                return true;
            }
        }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                Transform p = transform.parent;
                while (p != null)
                {
                    Canvas c = p.GetComponent<Canvas>();
                    if (c != null) root = c;
                    p = p.parent;
                }
                return root;
            }
        }
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value > 0f ? value : 1f; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public bool overridePixelPerfect { get; set; }
        public bool pixelPerfect { get; set; }
        public float planeDistance { get; set; } = 100f;
        /// <summary>
        /// Always 0 in this stub, unlike Unity, where renderOrder reports the canvas's actual place
        /// in the order in which canvases are rendered.
        /// </summary>
        public int renderOrder { get { return 0; } }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int targetDisplay { get; set; }
        public int sortingLayerID { get; set; }
        public int cachedSortingLayerValue { get { return sortingLayerID; } }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
        public Camera worldCamera { get; set; }
        public float normalizedSortingGridSize { get; set; } = 0.1f;

        public static void ForceUpdateCanvases()
        {
            if (willRenderCanvases != null) willRenderCanvases();
        }

        private static int s_LastRenderFrame = -1;

        // Unity raises willRenderCanvases once a frame before drawing; the first active canvas does it here after LateUpdate.
        private void LateUpdate()
        {
            if (s_LastRenderFrame == Time.frameCount) return;
            s_LastRenderFrame = Time.frameCount;
            ForceUpdateCanvases();
        }

        /// <summary>
        /// Gives a new material with no shader on every call in this stub, whereas Unity returns
        /// its shared built-in default UI material.
        /// </summary>
        public static Material GetDefaultCanvasMaterial() { return new Material((Shader)null); }
        public static Material GetETC1SupportedCanvasMaterial() { return new Material((Shader)null); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }

        // True when this group and every group above it (up to one that ignores its parents) let interaction through.
        internal static bool AllowsInteraction(GameObject go)
        {
            Transform t = go == null ? null : go.transform;
            while (t != null)
            {
                CanvasGroup[] groups = t.GetComponents<CanvasGroup>();
                for (int i = 0; i < groups.Length; i++)
                {
                    if (!groups[i].enabled) continue;
                    if (!groups[i].interactable) return false;
                    if (groups[i].ignoreParentGroups) return true;
                }
                t = t.parent;
            }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        private float m_Alpha = 1f;
        private readonly List<Material> m_Materials = new List<Material>();
        private Texture m_Texture;

        public bool hasPopInstruction { get; set; }
        public int materialCount { get { return m_Materials.Count; } set { while (m_Materials.Count < value) m_Materials.Add(null); while (m_Materials.Count > value) m_Materials.RemoveAt(m_Materials.Count - 1); } }
        public int popMaterialCount { get; set; }
        public int absoluteDepth { get { return 0; } }
        public bool hasMoved { get { return false; } }
        public bool cullTransparentMesh { get; set; }
        public bool hasRectClipping { get; private set; }
        public int relativeDepth { get { return 0; } }
        public bool cull { get; set; }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
        public float GetInheritedAlpha()
        {
            float a = m_Alpha;
            Transform t = transform;
            while (t != null)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    a *= g.alpha;
                    if (g.ignoreParentGroups) break;
                }
                t = t.parent;
            }
            return a;
        }
        public void EnableRectClipping(Rect rect) { hasRectClipping = true; }
        public void DisableRectClipping() { hasRectClipping = false; }
        public void SetMaterial(Material material, int index) { materialCount = Mathf.Max(materialCount, index + 1); m_Materials[index] = material; }
        public void SetMaterial(Material material, Texture texture) { SetMaterial(material, 0); m_Texture = texture; }
        public Material GetMaterial() { return GetMaterial(0); }
        public Material GetMaterial(int index) { return index < m_Materials.Count ? m_Materials[index] : null; }
        public void SetTexture(Texture texture) { m_Texture = texture; }
        public void SetAlphaTexture(Texture texture) { }
        /// <summary>
        /// The mesh is discarded here, and absoluteDepth and hasMoved above are fixed at 0 and
        /// false; Unity keeps the mesh for drawing and tracks depth and movement.
        /// </summary>
        public void SetMesh(Mesh mesh) { }
        public void Clear() { m_Texture = null; m_Materials.Clear(); }
    }
}
