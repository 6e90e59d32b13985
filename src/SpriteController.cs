/*
 * Maps card codes to full-size or small card sprites, and flag names to flag sprites. A card code
 * is a rank character followed by a suit letter. The rank's position in cardDic picks the sprite
 * index, and the suit letter picks the array.
 */
using UnityEngine;

/// <summary>
/// Pairs a flag name with its sprite for the inspector list.
/// </summary>
[System.Serializable]
public class FlagPack : PropertyAttribute
{
    public string name;
    public Sprite obj;
}

public class SpriteController : MonoBehaviour
{
    [Header("Cards")]
    [SerializeField] private Sprite[] spadeSprite;
    [SerializeField] private Sprite[] heartSprite;
    [SerializeField] private Sprite[] clubSprite;
    [SerializeField] private Sprite[] diamondSprite;

    [Header("Small Cards")]
    [SerializeField] private Sprite[] spadeSmallSprite;
    [SerializeField] private Sprite[] heartSmallSprite;
    [SerializeField] private Sprite[] clubSmallSprite;
    [SerializeField] private Sprite[] diamondSmallSprite;

    [Header("Flag")]
    [SerializeField] private FlagPack[] flagSprite;
    /// <summary>
    /// Rank order that every suit array must follow: "Th" matches "T" at index 9 and ends with "h",
    /// so it returns heartSprite[9].
    /// </summary>
    private string[] cardDic = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };

    public Sprite CheckCardSprite(string value)
    {
        for (var i = 0; i < cardDic.Length; i++)
        {
            if (value.StartsWith(cardDic[i]))
            {
                if (value.EndsWith("s"))
                    return spadeSprite[i];
                else if (value.EndsWith("h"))
                    return heartSprite[i];
                else if (value.EndsWith("c"))
                    return clubSprite[i];
                else if (value.EndsWith("d"))
                    return diamondSprite[i];
            }
        }
        // Reached when no rank prefix matches or the code ends in a letter other than s, h, c or
        // d.
        return null;
    }

    public Sprite CheckSmallCardSprite(string value)
    {
        for (var i = 0; i < cardDic.Length; i++)
        {
            if (value.StartsWith(cardDic[i]))
            {
                if (value.EndsWith("s"))
                    return spadeSmallSprite[i];
                else if (value.EndsWith("h"))
                    return heartSmallSprite[i];
                else if (value.EndsWith("c"))
                    return clubSmallSprite[i];
                else if (value.EndsWith("d"))
                    return diamondSmallSprite[i];
            }
        }
        return null;
    }

    public Sprite CheckFlagSprite(string value)
    {
        for (var i = 0; i < flagSprite.Length; i++)
        {
            if (flagSprite[i].name == value)
                return flagSprite[i].obj;
        }
        // An unknown name falls back to the first flag, so the array needs at least one entry.
        return flagSprite[0].obj;
    }
}
