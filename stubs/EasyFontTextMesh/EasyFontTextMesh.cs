// Stand-in for EasyFont's EasyFontTextMesh: a text component that keeps its text, font and colours; nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public enum TEXT_ANCHOR { UpperLeft, UpperRight, UpperCenter, MiddleLeft, MiddleRight, MiddleCenter, LowerLeft, LowerRight, LowerCenter }
    public enum TEXT_ALIGNMENT { left, right, center }

    [SerializeField] string _privateProperties_text = "";
    [SerializeField] Font _privateProperties_font;
    [SerializeField] float _privateProperties_size = 16f;
    [SerializeField] Color _privateProperties_fontColorTop = Color.white;
    [SerializeField] Color _privateProperties_fontColorBottom = Color.white;
    [SerializeField] TEXT_ANCHOR _privateProperties_textAnchor = TEXT_ANCHOR.MiddleCenter;
    [SerializeField] TEXT_ALIGNMENT _privateProperties_textAlignment = TEXT_ALIGNMENT.center;

    public string Text
    {
        get { return _privateProperties_text; }
        set { _privateProperties_text = value ?? ""; }
    }

    public Font FontType
    {
        get { return _privateProperties_font; }
        set { _privateProperties_font = value; }
    }

    public float Size
    {
        get { return _privateProperties_size; }
        set { _privateProperties_size = value; }
    }

    public Color FontColorTop
    {
        get { return _privateProperties_fontColorTop; }
        set { _privateProperties_fontColorTop = value; }
    }

    public Color FontColorBottom
    {
        get { return _privateProperties_fontColorBottom; }
        set { _privateProperties_fontColorBottom = value; }
    }

    public TEXT_ANCHOR Textanchor
    {
        get { return _privateProperties_textAnchor; }
        set { _privateProperties_textAnchor = value; }
    }

    public TEXT_ALIGNMENT Alignment
    {
        get { return _privateProperties_textAlignment; }
        set { _privateProperties_textAlignment = value; }
    }

    // Rebuilds the text mesh in the editor; there is no mesh here.
    public void RefreshMeshEditor() { }
}
