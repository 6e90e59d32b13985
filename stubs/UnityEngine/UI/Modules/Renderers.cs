// Stand-in for the Unity engine: renderers (Renderer, SpriteRenderer, LineRenderer, TrailRenderer, MeshRenderer, MeshFilter, SpriteMask), sorting layers and SortingGroup; they keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteTileMode { Continuous = 0, Adaptive = 1 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteSortPoint { Center = 0, Pivot = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }
    public enum LineAlignment { View = 0, Local = 1, TransformZ = 1 }

    public struct SortingLayer
    {
        private static readonly List<string> s_Names = new List<string> { "Default" };

        private int m_Id;

        /// <summary>
        /// Here id and value are both the index in s_Names, so Default is 0; in Unity an id is a
        /// unique number separate from the layer's order value.
        /// </summary>
        public int id { get { return m_Id; } }
        public string name { get { return IDToName(m_Id); } }
        public int value { get { return GetLayerValueFromID(m_Id); } }

        public static SortingLayer[] layers
        {
            get
            {
                SortingLayer[] result = new SortingLayer[s_Names.Count];
                for (int i = 0; i < s_Names.Count; i++) result[i].m_Id = i;
                return result;
            }
        }

        // Layer names are registered the first time they are named, in that order.
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int index = s_Names.IndexOf(name);
            if (index < 0)
            {
                s_Names.Add(name);
                index = s_Names.Count - 1;
            }
            return index;
        }

        public static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "<unknown layer>"; }
        public static int GetLayerValueFromID(int id) { return id; }
        public static int GetLayerValueFromName(string name) { return NameToID(name); }
        public static bool IsValid(int id) { return id >= 0 && id < s_Names.Count; }
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_MaterialsInstanced;
        private int m_SortingLayerID;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// Unity reports whether any camera sees the renderer; this stub only checks enabled and
        /// the active state of the GameObject.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public uint renderingLayerMask { get; set; } = 1;
        public int rendererPriority { get; set; }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool forceRenderingOff { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public bool allowOcclusionWhenDynamic { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // Reading material or materials gives this renderer its own copies, as in Unity.
        public Material material
        {
            get
            {
                InstanceMaterials();
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_MaterialsInstanced = true; }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return sharedMaterials;
            }
            set { sharedMaterials = value; m_MaterialsInstanced = true; }
        }

        private void InstanceMaterials()
        {
            if (m_MaterialsInstanced) return;
            m_MaterialsInstanced = true;
            if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
            for (int i = 0; i < m_SharedMaterials.Length; i++)
                m_SharedMaterials[i] = m_SharedMaterials[i] != null ? new Material(m_SharedMaterials[i]) : new Material(Shader.Find("Sprites/Default"));
        }

        public virtual Bounds bounds
        {
            // The box is centred on the transform position and sized by LocalSize, which is zero
            // for a plain Renderer; Unity derives bounds from the drawn geometry.
            get { return new Bounds(transform.position, LocalSize()); }
        }

        public Bounds localBounds
        {
            get { return new Bounds(Vector3.zero, LocalSize()); }
        }

        internal virtual Vector3 LocalSize() { return Vector3.zero; }

        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_SharedMaterials); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }
        /// <summary>
        /// These property block calls do nothing and HasPropertyBlock is always false, unlike
        /// Unity, which stores the block on the renderer.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock properties) { }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
        public bool HasPropertyBlock() { return false; }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public bool isEmpty { get { return m_Values.Count == 0; } }
        public void Clear() { m_Values.Clear(); }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public float GetFloat(string name) { object v; return m_Values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public Color GetColor(string name) { object v; return m_Values.TryGetValue(name, out v) && v is Color ? (Color)v : default(Color); }
        public Vector4 GetVector(string name) { object v; return m_Values.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : default(Vector4); }
        public Texture GetTexture(string name) { object v; return m_Values.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Vector2 m_Size = Vector2.one;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                if (value != null && drawMode == SpriteDrawMode.Simple) m_Size = new Vector2(value.bounds.size.x, value.bounds.size.y);
            }
        }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public SpriteTileMode tileMode { get; set; }
        public float adaptiveModeThreshold { get; set; } = 0.5f;
        public SpriteMaskInteraction maskInteraction { get; set; }
        public SpriteSortPoint spriteSortPoint { get; set; }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector3 LocalSize()
        {
            Vector3 s = transform.lossyScale;
            Vector2 local = drawMode == SpriteDrawMode.Simple && m_Sprite != null ? new Vector2(m_Sprite.bounds.size.x, m_Sprite.bounds.size.y) : m_Size;
            return new Vector3(Mathf.Abs(local.x * s.x), Mathf.Abs(local.y * s.y), 0f);
        }
    }

    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
        public int frontSortingLayerID { get; set; }
        public int backSortingLayerID { get; set; }
        public SpriteSortPoint spriteSortPoint { get; set; }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_SharedMesh;
        private bool m_Instanced;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
        public Mesh mesh
        {
            get
            {
                // Unity's mesh getter makes a copy of the shared mesh on first read; this stub
                // returns the shared mesh itself and only creates one when none is set.
                if (!m_Instanced)
                {
                    m_Instanced = true;
                    if (m_SharedMesh == null) m_SharedMesh = new Mesh();
                }
                return m_SharedMesh;
            }
            set { m_SharedMesh = value; m_Instanced = true; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        private readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        public float GetBlendShapeWeight(int index) { float w; return m_Weights.TryGetValue(index, out w) ? w : 0f; }
        public void SetBlendShapeWeight(int index, float value) { m_Weights[index] = value; }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        private float m_StartWidth = 1f;
        private float m_EndWidth = 1f;
        private AnimationCurve m_WidthCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        private Gradient m_ColorGradient = new Gradient();

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                if (value < 0) value = 0;
                Vector3[] next = new Vector3[value];
                System.Array.Copy(m_Positions, next, Mathf.Min(value, m_Positions.Length));
                m_Positions = next;
            }
        }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get { return m_WidthCurve; } set { m_WidthCurve = value; } }
        public Color startColor { get { return m_ColorGradient.Evaluate(0f); } set { SetColors(value, endColor); } }
        public Color endColor { get { return m_ColorGradient.Evaluate(1f); } set { SetColors(startColor, value); } }
        public Gradient colorGradient { get { return m_ColorGradient; } set { m_ColorGradient = value ?? new Gradient(); } }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }
        public bool generateLightingData { get; set; }

        private void SetColors(Color start, Color end)
        {
            Gradient g = new Gradient();
            g.SetKeys(
                new GradientColorKey[] { new GradientColorKey(start, 0f), new GradientColorKey(end, 1f) },
                new GradientAlphaKey[] { new GradientAlphaKey(start.a, 0f), new GradientAlphaKey(end.a, 1f) });
            m_ColorGradient = g;
        }

        public void SetColors(Color start, Color end, bool unused) { SetColors(start, end); }
        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, m_Positions.Length);
            for (int i = 0; i < n; i++) m_Positions[i] = positions[i];
        }
        public int GetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, m_Positions.Length);
            for (int i = 0; i < n; i++) positions[i] = m_Positions[i];
            return n;
        }
        /// <summary>
        /// Simplify leaves the points unchanged in this stub, unlike Unity, which removes points
        /// that lie within the tolerance.
        /// </summary>
        public void Simplify(float tolerance) { }

        internal override Vector3 LocalSize()
        {
            if (m_Positions.Length == 0) return Vector3.zero;
            Vector3 min = m_Positions[0], max = m_Positions[0];
            for (int i = 1; i < m_Positions.Length; i++) { min = Vector3.Min(min, m_Positions[i]); max = Vector3.Max(max, m_Positions[i]); }
            return max - min;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// Points come only from the Add and Set calls; unlike Unity, the trail never records the
        /// transform's movement over time.
        /// </summary>
        private readonly List<Vector3> m_Points = new List<Vector3>();

        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        /// <summary>
        /// These colours are separate from colorGradient here, while in Unity they read and write
        /// the gradient's ends.
        /// </summary>
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }
        public int positionCount { get { return m_Points.Count; } }

        public void Clear() { m_Points.Clear(); }
        public Vector3 GetPosition(int index) { return m_Points[index]; }
        public void AddPosition(Vector3 position) { m_Points.Add(position); }
        public void AddPositions(Vector3[] positions) { m_Points.AddRange(positions); }
        public void SetPosition(int index, Vector3 position) { m_Points[index] = position; }
        public void SetPositions(Vector3[] positions) { m_Points.Clear(); m_Points.AddRange(positions); }
        public int GetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, m_Points.Count);
            for (int i = 0; i < n; i++) positions[i] = m_Points[i];
            return n;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public sealed class SortingGroup : Behaviour
    {
        private int m_SortingLayerID;

        /// <summary>
        /// Does nothing in this stub; Unity recomputes the sorting of all sorting groups.
        /// </summary>
        public static void UpdateAllSortingGroups() { }

        public int sortingOrder { get; set; }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public bool sortAtRoot { get; set; }
    }
}
