// Stand-in for the Unity engine: text rendering types (TextAnchor, FontStyle, wrap modes, TextGenerator, TextMesh, UIVertex); sizes are estimated from text length.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
        public Vector4 uv2;
        public Vector4 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector4.zero,
            uv1 = Vector4.zero,
            uv2 = Vector4.zero,
            uv3 = Vector4.zero
        };
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
        public float leading;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    // Lays text out as fixed-advance glyphs (half the font size wide, one font size times the line spacing high).
    public sealed class TextGenerator
    {
        private readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        private readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private float m_Width;
        private float m_Height;
        private int m_Visible;

        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public IList<UILineInfo> lines { get { return m_Lines; } }
        public IList<UICharInfo> characters { get { return m_Chars; } }
        public IList<UIVertex> verts { get { return m_Verts; } }
        public int characterCount { get { return m_Chars.Count; } }
        public int characterCountVisible { get { return m_Visible; } }
        public int lineCount { get { return m_Lines.Count; } }
        public int vertexCount { get { return m_Verts.Count; } }
        public int fontSizeUsedForBestFit { get; private set; }
        public Rect rectExtents { get { return new Rect(0f, -m_Height, m_Width, m_Height); } }
        internal float preferredWidth { get { return m_Width; } }
        internal float preferredHeight { get { return m_Height; } }

        private static string StripTags(string text)
        {
            if (text.IndexOf('<') < 0) return text;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                if (text[i] == '<')
                {
                    int end = text.IndexOf('>', i);
                    if (end > i)
                    {
                        string tag = text.Substring(i + 1, end - i - 1).TrimStart('/');
                        if (tag.StartsWith("b") || tag.StartsWith("i") || tag.StartsWith("color") || tag.StartsWith("size") || tag.StartsWith("material") || tag.StartsWith("quad"))
                        {
                            i = end + 1;
                            continue;
                        }
                    }
                }
                sb.Append(text[i]);
                i++;
            }
            return sb.ToString();
        }

        internal void Estimate(string text, int fontSize, float lineSpacing, float wrapWidth, bool wrap)
        {
            m_Lines.Clear();
            m_Chars.Clear();
            m_Verts.Clear();
            m_Visible = 0;
            m_Width = 0f;
            if (fontSize <= 0) fontSize = 14;
            fontSizeUsedForBestFit = fontSize;
            float advance = fontSize * 0.5f;
            float lineHeight = fontSize * (lineSpacing <= 0f ? 1f : lineSpacing);
            // Tags are stripped whether or not rich text is on, and Populate ignores the font,
            // style, best fit and vertical overflow, unlike Unity's generator.
            string s = StripTags(text ?? "");
            float x = 0f;
            int line = 0;
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = fontSize, topY = 0f, leading = 0f });
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                bool newLine = c == '\n';
                // Instead of font metrics, a glyph moves to a new line when it would pass
                // wrapWidth: with size 20 the advance is 10, so a width of 25 fits two glyphs per
                // line.
                if (!newLine && wrap && wrapWidth > 0f && x + advance > wrapWidth && x > 0f) newLine = true;
                if (newLine)
                {
                    line++;
                    x = 0f;
                    m_Lines.Add(new UILineInfo { startCharIdx = c == '\n' ? i + 1 : i, height = fontSize, topY = -line * lineHeight, leading = 0f });
                    if (c == '\n')
                    {
                        m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, -line * lineHeight), charWidth = 0f });
                        continue;
                    }
                }
                // Vertices are never added, so verts stays empty, unlike Unity, which fills it
                // with glyph quads.
                m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, -line * lineHeight), charWidth = advance });
                if (!char.IsWhiteSpace(c)) m_Visible++;
                x += advance;
                if (x > m_Width) m_Width = x;
            }
            m_Height = m_Lines.Count * lineHeight;
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            Estimate(str, settings.fontSize, settings.lineSpacing, settings.generationExtents.x, settings.horizontalOverflow == HorizontalWrapMode.Wrap);
            // Always true here, where Unity returns false when generation fails.
            return true;
        }

        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) { return Populate(str, settings); }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            Estimate(str, settings.fontSize, settings.lineSpacing, 0f, false);
            return m_Width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return m_Height;
        }

        public void Invalidate() { m_Lines.Clear(); m_Chars.Clear(); m_Verts.Clear(); }
        public UILineInfo[] GetLinesArray() { return m_Lines.ToArray(); }
        public UICharInfo[] GetCharactersArray() { return m_Chars.ToArray(); }
        public UIVertex[] GetVerticesArray() { return m_Verts.ToArray(); }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float offsetZ { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public Color color { get; set; } = Color.white;
    }
}
