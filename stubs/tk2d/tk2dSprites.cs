// Stand-in for 2D Toolkit (tk2d) sprites: sprite collections, sprite definitions and the sprite components, holding their state; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public Material material;
    public Vector3[] positions = new Vector3[0];
    public Vector2 texelSize = Vector2.one;

    public bool Valid { get { return !string.IsNullOrEmpty(name); } }
}

// A sprite collection. Its art is missing here: a name asked for that it lacks is added as a blank definition when a sprite is set to it.
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
    public string spriteCollectionName;
    public float invOrthoSize = 1f;
    public float halfTargetHeight = 1f;

    static tk2dSpriteCollectionData blank;

    public tk2dSpriteCollectionData inst { get { return this; } }

    public int Count { get { return spriteDefinitions.Length; } }

    // The collection used by a sprite that was given none.
    public static tk2dSpriteCollectionData Blank
    {
        get
        {
            if (blank == null)
            {
                GameObject go = new GameObject("~tk2dBlankSpriteCollection");
                DontDestroyOnLoad(go);
                blank = go.AddComponent<tk2dSpriteCollectionData>();
                blank.spriteCollectionName = "blank";
            }
            return blank;
        }
    }

    public int GetSpriteIdByName(string name)
    {
        return GetSpriteIdByName(name, -1);
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        if (name == null || spriteDefinitions == null) return defaultValue;
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
        }
        return defaultValue;
    }

    public tk2dSpriteDefinition GetSpriteDefinition(string name)
    {
        int id = GetSpriteIdByName(name);
        return id < 0 ? null : spriteDefinitions[id];
    }

    internal int AddBlank(string name)
    {
        List<tk2dSpriteDefinition> list = new List<tk2dSpriteDefinition>(spriteDefinitions ?? new tk2dSpriteDefinition[0]);
        list.Add(new tk2dSpriteDefinition { name = name });
        spriteDefinitions = list.ToArray();
        return spriteDefinitions.Length - 1;
    }

    internal bool IsValidSpriteId(int id)
    {
        return spriteDefinitions != null && id >= 0 && id < spriteDefinitions.Length;
    }
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    // Set from code; a sprite given none uses the shared blank collection.
    protected tk2dSpriteCollectionData collection;
    [SerializeField] protected Color _color = Color.white;
    [SerializeField] protected Vector3 _scale = new Vector3(1f, 1f, 1f);
    [SerializeField] protected int _spriteId;
    [SerializeField] protected int renderLayer;

    public event Action<tk2dBaseSprite> SpriteChanged;

    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection == null) collection = tk2dSpriteCollectionData.Blank;
            return collection;
        }
        set
        {
            collection = value;
            Build();
        }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; Build(); }
    }

    public bool FlipX
    {
        get { return _scale.x < 0f; }
        set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
    }

    public bool FlipY
    {
        get { return _scale.y < 0f; }
        set { _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
    }

    public int SortingOrder
    {
        get { return renderLayer; }
        set { renderLayer = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set
        {
            if (value != _spriteId)
            {
                _spriteId = value;
                Build();
                if (SpriteChanged != null) SpriteChanged(this);
            }
        }
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            tk2dSpriteCollectionData c = Collection;
            return c.IsValidSpriteId(_spriteId) ? c.spriteDefinitions[_spriteId] : null;
        }
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    public bool SetSprite(string spriteName)
    {
        tk2dSpriteCollectionData c = Collection;
        int id = c.GetSpriteIdByName(spriteName);
        // A name the collection lacks is added as a blank definition, and the method always
        // returns true. 2D Toolkit instead logs an error and returns false.
        if (id < 0) id = c.AddBlank(spriteName);
        spriteId = id;
        return true;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection != null) collection = newCollection;
        _spriteId = -1;
        spriteId = newSpriteId;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        if (newCollection != null) collection = newCollection;
        return SetSprite(spriteName);
    }

    /// <summary>
    /// Gives a box of the absolute scale around the origin, ignoring the sprite definition, whereas
    /// 2D Toolkit measures the bounds of the sprite's mesh.
    /// </summary>
    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(_scale.x), Mathf.Abs(_scale.y), 0f));
    }

    /// <summary>
    /// Builds no mesh in this stub, unlike 2D Toolkit, where a build rebuilds the sprite's
    /// geometry. Setters that call it only store their value.
    /// </summary>
    public virtual void Build() { }

    public void ForceBuild() { Build(); }

    public bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection) { return Collection == spriteCollection; }
}

public class tk2dSprite : tk2dBaseSprite
{
    public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
    {
        tk2dSprite s = go.AddComponent<tk2dSprite>();
        s.SetSprite(spriteCollection, spriteId);
        return s;
    }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);
    public float borderLeft = 0.2f, borderRight = 0.2f, borderTop = 0.2f, borderBottom = 0.2f;
    public bool BorderOnly;

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; Build(); }
    }

    public void SetBorder(float left, float bottom, float right, float top)
    {
        borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top;
    }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; Build(); }
    }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipBottomLeft = Vector2.zero;
    public Vector2 clipTopRight = Vector2.one;

    public Rect ClipRect
    {
        get { return new Rect(clipBottomLeft.x, clipBottomLeft.y, clipTopRight.x - clipBottomLeft.x, clipTopRight.y - clipBottomLeft.y); }
        set { clipBottomLeft = new Vector2(value.x, value.y); clipTopRight = new Vector2(value.x + value.width, value.y + value.height); }
    }
}

// A text mesh: keeps its text and style; nothing is drawn.
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;
    [SerializeField] Color _color2 = Color.white;
    [SerializeField] Vector3 _scale = new Vector3(1f, 1f, 1f);
    [SerializeField] int _maxChars = 16;
    [SerializeField] TextAnchor _anchor = TextAnchor.LowerLeft;
    [SerializeField] int renderLayer;

    public bool inlineStyling;
    public bool formatting;
    public float wordWrapWidth;
    public bool useGradient;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; if (_text.Length > _maxChars) _maxChars = _text.Length; }
    }

    public Color color { get { return _color; } set { _color = value; } }
    public Color color2 { get { return _color2; } set { _color2 = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public int maxChars { get { return _maxChars; } set { _maxChars = value; } }
    public TextAnchor anchor { get { return _anchor; } set { _anchor = value; } }
    public int SortingOrder { get { return renderLayer; } set { renderLayer = value; } }

    public string FormattedText { get { return _text; } }

    /// <summary>
    /// Does nothing here, whereas 2D Toolkit rebuilds the text mesh from the current text and
    /// style.
    /// </summary>
    public void Commit() { }

    public void ForceBuild() { }
}
