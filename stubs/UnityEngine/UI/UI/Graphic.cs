// Stand-in for the Unity engine: uGUI graphics (Graphic, MaskableGraphic, Text, Image, RawImage); they hold their values and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IClippable { GameObject gameObject { get; } void RecalculateClipping(); RectTransform rectTransform { get; } void Cull(Rect clipRect, bool validRect); void SetClipRect(Rect value, bool validRect); }
    public interface IMaskable { void RecalculateMasking(); }

    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }
        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() { Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            m_Verts.Add(v);
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Verts.Count;
            for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null) m_Verts.AddRange(verts);
            if (indices != null) m_Indices.AddRange(indices);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = m_Verts.Count;
            m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
        }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            for (int i = 0; i < m_Indices.Count; i++) stream.Add(m_Verts[m_Indices[i]]);
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected static Material s_DefaultUI;
        protected static Texture2D s_WhiteTexture;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        private CanvasRenderer m_CanvasRenderer;
        private Canvas m_Canvas;
        private Coroutine m_ColorTween;
        private Coroutine m_AlphaTween;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = Canvas.GetDefaultCanvasMaterial();
                return s_DefaultUI;
            }
        }

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public Vector4 raycastPadding { get; set; }
        /// <summary>
        /// Always 0 here; Unity returns the depth the canvas renderer was drawn at.
        /// </summary>
        public int depth { get { return 0; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? GetComponent<RectTransform>(); } }
        public Canvas canvas
        {
            get
            {
                if (m_Canvas == null) m_Canvas = GetComponentInParent<Canvas>();
                return m_Canvas;
            }
        }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These dirty hooks do nothing in this stub, so no rebuild is queued; Unity registers the
        /// graphic with the canvas and layout rebuild queues and fires the registered callbacks.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void SetNativeSize() { }
        public virtual void OnCullingChanged() { }
        protected virtual void UpdateGeometry() { }
        protected virtual void UpdateMaterial() { }
        /// <summary>
        /// Only clears the buffer; Unity's base graphic adds a quad covering the rect in the
        /// graphic's color.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
        /// <summary>
        /// Passes whenever the component is active and enabled; Unity also checks canvas groups and
        /// raycast filters up the hierarchy.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled; }
        /// <summary>
        /// Points and rects are returned unadjusted; Unity snaps them to pixels on pixel-perfect
        /// canvases.
        /// </summary>
        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
        public Rect GetPixelAdjustedRect() { return rectTransform != null ? rectTransform.rect : new Rect(); }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = null;
            SetAllDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            m_Canvas = null;
        }

        /// <summary>
        /// Callbacks are neither stored nor invoked in this stub.
        /// </summary>
        public void RegisterDirtyLayoutCallback(UnityAction action) { }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { }
        public void RegisterDirtyVerticesCallback(UnityAction action) { }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { }
        public void RegisterDirtyMaterialCallback(UnityAction action) { }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (canvasRenderer == null || (!useRGB && !useAlpha)) return;
            Color current = canvasRenderer.GetColor();
            if (!useRGB) targetColor = new Color(current.r, current.g, current.b, targetColor.a);
            if (!useAlpha) targetColor = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
            if (m_ColorTween != null) { StopCoroutine(m_ColorTween); m_ColorTween = null; }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetColor(targetColor);
                return;
            }
            m_ColorTween = StartCoroutine(Fade(duration, ignoreTimeScale, t => canvasRenderer.SetColor(Color.Lerp(current, targetColor, t))));
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (canvasRenderer == null) return;
            float start = canvasRenderer.GetAlpha();
            if (m_AlphaTween != null) { StopCoroutine(m_AlphaTween); m_AlphaTween = null; }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            m_AlphaTween = StartCoroutine(Fade(duration, ignoreTimeScale, t => canvasRenderer.SetAlpha(Mathf.Lerp(start, alpha, t))));
        }

        private static IEnumerator Fade(float duration, bool ignoreTimeScale, Action<float> apply)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                apply(Mathf.Clamp01(elapsed / duration));
                yield return null;
            }
            apply(1f);
        }
    }

    public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_Maskable = true;
        [SerializeField] private CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

        protected bool m_ShouldRecalculateStencil = true;
        protected Material m_MaskMaterial;
        protected bool m_IncludeForMasking;

        public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }
        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
        public bool isMaskingGraphic { get; set; }

        /// <summary>
        /// Returns the material unchanged; Unity builds a stencil material when the graphic sits
        /// under a mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
        public virtual void Cull(Rect clipRect, bool validRect)
        {
            // Only validRect decides culling here, while Unity also culls when the clip rect does
            // not overlap the root canvas.
            bool cull = !validRect;
            if (canvasRenderer.cull != cull)
            {
                canvasRenderer.cull = cull;
                m_OnCullStateChanged.Invoke(cull);
            }
        }
        /// <summary>
        /// Clip rect, softness and clipping updates do nothing in this stub; Unity passes them on
        /// to the canvas renderer and clip parent.
        /// </summary>
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
        public virtual void SetClipSoftness(Vector2 clipSoftness) { }
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { m_ShouldRecalculateStencil = true; }
    }

    public class FontData
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1f;

        public static FontData defaultFontData { get { return new FontData(); } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public bool bestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int minSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int maxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private FontData m_FontData = FontData.defaultFontData;
        [SerializeField] protected string m_Text = string.Empty;

        private TextGenerator m_TextCache;
        private TextGenerator m_TextCacheForLayout;

        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_TextCache == null) m_TextCache = new TextGenerator();
                // Each read re-estimates the text with the rect width as wrap width, while Unity
                // returns the cache as last populated.
                m_TextCache.Estimate(m_Text, fontSize, lineSpacing, rectTransform != null ? rectTransform.rect.width : 0f, horizontalOverflow == HorizontalWrapMode.Wrap);
                return m_TextCache;
            }
        }
        public TextGenerator cachedTextGeneratorForLayout
        {
            get
            {
                if (m_TextCacheForLayout == null) m_TextCacheForLayout = new TextGenerator();
                m_TextCacheForLayout.Estimate(m_Text, fontSize, lineSpacing, 0f, false);
                return m_TextCacheForLayout;
            }
        }

        public override Texture mainTexture { get { return font != null ? font.material != null ? font.material.mainTexture : null : null; } }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                }
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get { return m_FontData.font; } set { m_FontData.font = value; SetAllDirty(); } }
        public bool supportRichText { get { return m_FontData.richText; } set { m_FontData.richText = value; } }
        public bool resizeTextForBestFit { get { return m_FontData.bestFit; } set { m_FontData.bestFit = value; } }
        public int resizeTextMinSize { get { return m_FontData.minSize; } set { m_FontData.minSize = value; } }
        public int resizeTextMaxSize { get { return m_FontData.maxSize; } set { m_FontData.maxSize = value; } }
        public TextAnchor alignment { get { return m_FontData.alignment; } set { m_FontData.alignment = value; } }
        public bool alignByGeometry { get { return m_FontData.alignByGeometry; } set { m_FontData.alignByGeometry = value; } }
        public int fontSize { get { return m_FontData.fontSize; } set { m_FontData.fontSize = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_FontData.horizontalOverflow; } set { m_FontData.horizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_FontData.verticalOverflow; } set { m_FontData.verticalOverflow = value; } }
        public float lineSpacing { get { return m_FontData.lineSpacing; } set { m_FontData.lineSpacing = value; } }
        public FontStyle fontStyle { get { return m_FontData.fontStyle; } set { m_FontData.fontStyle = value; } }
        public float pixelsPerUnit { get { return canvas != null ? canvas.scaleFactor : 1f; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        /// <summary>
        /// Layout sizes come from the fixed-advance estimate and are not divided by pixelsPerUnit
        /// as in Unity.
        /// </summary>
        public virtual float preferredWidth { get { return cachedTextGeneratorForLayout.preferredWidth; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight
        {
            get
            {
                TextGenerator gen = new TextGenerator();
                gen.Estimate(m_Text, fontSize, lineSpacing, rectTransform != null ? rectTransform.rect.width : 0f, horizontalOverflow == HorizontalWrapMode.Wrap);
                return gen.preferredHeight;
            }
        }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (rt != null) rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings s = new TextGenerationSettings();
            s.generationExtents = extents;
            s.font = font;
            s.fontSize = fontSize;
            s.lineSpacing = lineSpacing;
            s.richText = supportRichText;
            s.textAnchor = alignment;
            s.fontStyle = fontStyle;
            s.resizeTextForBestFit = resizeTextForBestFit;
            s.resizeTextMinSize = resizeTextMinSize;
            s.resizeTextMaxSize = resizeTextMaxSize;
            s.horizontalOverflow = horizontalOverflow;
            s.verticalOverflow = verticalOverflow;
            s.color = color;
            s.scaleFactor = pixelsPerUnit;
            return s;
        }

        public override string ToString() { return m_Text; }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }

        [SerializeField] private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_UseSpriteMesh;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;
        private float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return activeSprite; } set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); } }
        private Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }
        public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { if (m_FillMethod != value) { m_FillMethod = value; m_FillOrigin = 0; } } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { m_UseSpriteMesh = value; } }
        public float pixelsPerUnitMultiplier { get { return m_PixelsPerUnitMultiplier; } set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); } }
        public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
        public float eventAlphaThreshold { get { return 1f - m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = 1f - value; } }
        public bool hasBorder { get { Sprite s = activeSprite; return s != null && s.border.sqrMagnitude > 0f; } }
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                float referencePixelsPerUnit = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }
        public override Texture mainTexture
        {
            get
            {
                Sprite s = activeSprite;
                if (s != null) return s.texture;
                if (m_Material != null && m_Material.mainTexture != null) return m_Material.mainTexture;
                return s_WhiteTexture;
            }
        }
        public override Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { base.material = value; }
        }

        public override void SetNativeSize()
        {
            Sprite s = activeSprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null) return;
            float ppu = pixelsPerUnit;
            if (ppu <= 0f) ppu = 1f;
            Rect r = s.rect;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(r.width / ppu, r.height / ppu);
            SetAllDirty();
        }

        public void DisableSpriteOptimizations() { }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        /// <summary>
        /// Sizes follow the sprite rect for every image type; Unity uses the sprite's minimum size
        /// for sliced and tiled images.
        /// </summary>
        public virtual float preferredWidth { get { Sprite s = activeSprite; return s == null ? 0f : s.rect.width / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { Sprite s = activeSprite; return s == null ? 0f : s.rect.height / pixelsPerUnit; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
        /// <summary>
        /// Every point counts as a hit here; Unity tests the sprite's alpha against
        /// alphaHitTestMinimumThreshold when it is above zero.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (m_Material != null && m_Material.mainTexture != null) return m_Material.mainTexture;
                return s_WhiteTexture;
            }
        }
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            RectTransform rt = rectTransform;
            if (tex == null || rt == null) return;
            int w = Mathf.RoundToInt(tex.width * uvRect.width);
            int h = Mathf.RoundToInt(tex.height * uvRect.height);
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(w, h);
        }
    }
}
