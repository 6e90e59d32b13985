/*
 * Sets the text of the Text component on the same GameObject, looking it up on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class SozaiText : MonoBehaviour
{
    public void SetText(string text)
    {
        GetComponent<Text>().text = text;
    }
}
