/*
 * Narrows a RectTransform horizontally once at Start on very wide screens. Within one aspect band
 * it insets both side anchors by offsetValue, and in the band just around it by half that; other
 * aspects, including portrait, keep their anchors.
 */
using UnityEngine;

namespace BriveMex
{
    public class IphoneXCanvasHelper : MonoBehaviour
    {
        [SerializeField, Range(0f, 0.1f)] private float offsetValue = 0.025f;
        private RectTransform rectTransform;

        private void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            float screenResolutionRatio = Screen.width / (float)Screen.height;

            // Example: 2160x1000 gives 2.16, so anchors become 0.025 to 0.975 with the default
            // offset. Because this band is tested first, the next branch only catches 2.05–2.1 and
            // 2.2–2.25.
            if (screenResolutionRatio > 2.1f && screenResolutionRatio < 2.2f)
            {
                rectTransform.anchorMin = new Vector2(offsetValue, 0f);
                rectTransform.anchorMax = new Vector2(1f - offsetValue, 1f);
            }
            else if (screenResolutionRatio > 2.05f && screenResolutionRatio < 2.25f)
            {
                rectTransform.anchorMin = new Vector2(offsetValue / 2f, 0f);
                rectTransform.anchorMax = new Vector2(1f - offsetValue / 2f, 1f);
            }
        }
    }
}
