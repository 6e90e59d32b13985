using UnityEngine;
using TMPro;

/// <summary>
/// Shows the result of ToSpriteText("123") on Start, so text must be assigned.
/// </summary>
public class TestString : MonoBehaviour
{
    public TextMeshProUGUI text;
    // Start is called before the first frame update
    void Start()
    {
        text.text = ConvertToSpriteText.ToSpriteText("123");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
