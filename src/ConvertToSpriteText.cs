/*
 * Logs the input's length and always returns an empty string.
 */
using UnityEngine;

public static class ConvertToSpriteText 
{
    public static string ToSpriteText(string text)
    {
        string returnValue = string.Empty;
        
        Debug.Log(text.Length);

        return returnValue;
    }
}
