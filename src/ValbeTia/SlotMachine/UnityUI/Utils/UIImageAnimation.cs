/*
 * Connects SpriteSwappingAnimation to a UI Image, found on this object when none is assigned. The
 * default size it captures and restores is the Image RectTransform's sizeDelta.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Support UI image sprite animation
    /// </summary>
    public class UIImageAnimation : SpriteSwappingAnimation
    {
        [SerializeField] private Image imageComponent;

        protected override void OnInit()
        {
            if (imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }
        }

        protected override Vector2 CaptureDefaultSize()
        {
            if (imageComponent != null)
            {
                return imageComponent.rectTransform.sizeDelta;
            }

            return Vector2.zero;
        }

        protected override Sprite CaptureDefaultSprite()
        {
            if (imageComponent != null)
            {
                return imageComponent.sprite;
            }

            return null;
        }

        /// <summary>
        /// Under stretched anchors, sizeDelta is an offset from the anchor area rather than a full
        /// size, so frame sizes apply as given only with unstretched anchors.
        /// </summary>
        protected override void ExecuteSetSize(Vector2 targetSize)
        {
            imageComponent.rectTransform.ForceUpdateRectTransforms();
            imageComponent.rectTransform.sizeDelta = targetSize;
        }

        protected override void ExecuteApplySprite(Sprite targetSprite)
        {
            imageComponent.sprite = targetSprite;
        }
    }
}
