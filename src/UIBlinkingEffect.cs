/*
 * Fills a grid with invisible cells and, at a fixed real-time interval, fades a random cell in and
 * out in a random colour.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class UIBlinkingEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject blinkObjPrefab;
    [SerializeField]
    private Color[] blinkColors;
    [SerializeField, Range(0.1f, 1)]
    private float blinkInterval = 1;
    private int maxBlinking;
    private RectTransform[] blinkObjs;
    private GridLayoutGroup gridObject;
    private int randomInt;
    private int randomColor;
    private System.Random rand;
    private float currentTime;

    // Use this for initialization
    void Start()
    {
        // Seeded from the clock so that each run blinks in a different order.
        rand = new System.Random((int)System.DateTime.Now.Ticks);
        currentTime = Time.realtimeSinceStartup;
        gridObject = GetComponent<GridLayoutGroup>();
        Vector2 _size = gridObject.cellSize + gridObject.spacing;
        Vector2 _totalObject = GetComponent<RectTransform>().rect.size;
        // The number of whole cells that fit in each direction is multiplied: a 500 by 300 rect
        // with 90-unit cells and 10 spacing holds 5 times 3, so 15.
        maxBlinking = (int)(_totalObject.x / _size.x) * (int)(_totalObject.y / _size.y);
        blinkObjs = new RectTransform[maxBlinking];
        for (int i = 0; i < maxBlinking; i++)
        {
            blinkObjs[i] = Instantiate(blinkObjPrefab, transform).GetComponent<RectTransform>();
            // A zero-length tween makes each cell start fully transparent.
            blinkObjs[i].LeanAlpha(0, 0);
        }
    }

    private void FixedUpdate()
    {
        // Real time since startup is used, so blinking continues when the time scale is zero.
        if (Time.realtimeSinceStartup - currentTime > blinkInterval)
        {
            currentTime = Time.realtimeSinceStartup;
            // Next excludes its upper bound, so every cell and every colour index can be picked.
            randomInt = rand.Next(0, blinkObjs.Length);
            randomColor = rand.Next(0, blinkColors.Length);
            blinkObjs[randomInt].GetComponent<Image>().color = blinkColors[randomColor];
            RectTransform _blinkObj = blinkObjs[randomInt];
            // Fades in over one second and, once that completes, out over one second, so a blink
            // lasts two seconds whatever the interval.
            _blinkObj.LeanAlpha(1f, 1f).setOnComplete(() => _blinkObj.LeanAlpha(0f, 1f));
        }
    }
}
