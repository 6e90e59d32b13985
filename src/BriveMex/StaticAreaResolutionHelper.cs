/*
 * On Start, sets this RectTransform's horizontal size from refRectTransform: if this element is
 * wider, it shrinks to the reference width, otherwise it takes refWidth. Nothing changes when no
 * reference is set.
 */
using UnityEngine;

namespace BriveMex
{
    public class StaticAreaResolutionHelper : MonoBehaviour
    {
        [SerializeField] private RectTransform refRectTransform;

        [SerializeField] private float refWidth;

        private void Start()
        {
            if (refRectTransform != null)
            {
                RectTransform myRT = GetComponent<RectTransform>();

                if (myRT.rect.width > refRectTransform.rect.width)
                {
                    myRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, refRectTransform.rect.width);
                }
                else
                {
                    // For example, with an own width of 500 and a reference width of 600, the
                    // width becomes refWidth, whatever its value.
                    myRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, refWidth);
                }
            }
        }
    }
}
