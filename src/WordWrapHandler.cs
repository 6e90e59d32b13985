using System.Text;

public class WordWrapHandler
{
    public enum NextLineType
    {
        NewLine,
        Return,
        Both,
    }

    /// <summary>
    /// Shared static line ending, so every WordWrap call overwrites it for all callers.
    /// </summary>
    protected static string _newline = "\r\n";

    private static void SetType(NextLineType type)
    {
        switch (type)
        {
            case NextLineType.NewLine:
                _newline = "\n";
                break;
            case NextLineType.Return:
                _newline = "\r";
                break;
            case NextLineType.Both:
                _newline = "\r\n";
                break;
        }
    }

    // Word wrap entire string
    public static string WordWrap(string text, int width, NextLineType type = NextLineType.Both)
    {
        SetType(type);

        int pos, next;
        StringBuilder sb = new StringBuilder();

        // Lucidity check
        if (width < 1)
        {
            return text;
        }

        // Parse each line of text
        for (pos = 0; pos < text.Length; pos = next)
        {
            // Find end of line
            int eol = text.IndexOf(_newline, pos);

            if (eol == -1)
            {
                // The last line has no ending; both eol and next move to the end of the text.
                next = eol = text.Length;
            }
            else
            {
                next = eol + _newline.Length;
            }
            // Copy this line of text, breaking into smaller lines as needed
            if (eol > pos)
            {
                do
                {
                    int len = eol - pos;

                    if (len > width)
                    {
                        len = BreakLine(text, pos, width);
                    }
                    sb.Append(text, pos, len);
                    // Every output line, the last included, ends with the line ending.
                    sb.Append(_newline);
                    // Trim whitespace following break
                    pos += len;
                    // Leading whitespace after a break is skipped so wrapped lines don't start
                    // with spaces.
                    for (; pos < eol && char.IsWhiteSpace(text[pos]); pos++) ;
                } while (eol > pos);
            }
            else sb.Append(_newline);
            // Empty line
        }
        return sb.ToString();
    }

    /// <summary>
    /// Locates position to break the given line so as to avoid
    /// breaking words.
    /// </summary>
    /// <param name="text">String that contains line of text</param>
    /// <param name="pos">Index where line of text starts</param>
    /// <param name="max">Maximum line length</param>
    /// <returns>The modified line length</returns>
    public static int BreakLine(string text, int pos, int max)
    {
        // Find last whitespace in line
        int i = max - 1;
        // Searches back from the last allowed character for whitespace; a word longer than max is
        // split hard at max.
        for (; i >= 0 && !char.IsWhiteSpace(text[pos + i]); i--) ;
        if (i < 0)
        {
            return max; // No whitespace found; break at maximum length
        }
        // Find start of whitespace
        for (; i >= 0 && char.IsWhiteSpace(text[pos + i]); i--) ;
        // Return length of text before whitespace
        return i + 1;
    }
}
