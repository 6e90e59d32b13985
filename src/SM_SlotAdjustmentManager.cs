/*
 * On Awake, places the help view, the optional extra-free-spin view and the fade background at
 * fixed world positions, and makes the fade background fully transparent.
 */
using UnityEngine;

public class SM_SlotAdjustmentManager : MonoBehaviour
{
    static Vector2 settingViewFrame = new Vector2(0f, 3.5f);
    static Vector3 extraFreeSpinViewFrame = new Vector3(0f, 3.5f, -4f);
    static Vector3 fadeBackgroundFrame = new Vector3(0f, 0f, -1.5f);

    public GameObject helpView;
    public GameObject extraFreeSpinView;
    public GameObject fadeBackground;

    void Awake()
    {
        helpView.transform.position = settingViewFrame;

        // Only this view is null-checked, so helpView and fadeBackground must be assigned.
        if (extraFreeSpinView != null)
        {
            extraFreeSpinView.transform.position = extraFreeSpinViewFrame;
        }

        fadeBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        fadeBackground.transform.position = fadeBackgroundFrame;
    }

}
