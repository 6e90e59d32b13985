/*
 * Swaps a reel symbol's Image to a blurred sprite while the symbol is spinning, and puts back the
 * original sprite and size when it goes idle or exits the spin. Awake saves the starting sprite
 * and size, picks the spinning size, and registers OnStateChange with the symbol object, which
 * then drives every swap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class BlurSymbolSwitchHelper : MonoBehaviour
	{
        [SerializeField]
        Reel.ReelObjectSymbol symbolObject;
        [SerializeField]
        Image imageComponent;
        [SerializeField]
        Sprite blurSprite;
        [SerializeField]
        Vector2 overrideSize;

        private Sprite defaultSprite;
        private Vector2 defaultSize;
        private Vector2 applySize;

        private void Awake()
        {
            if (symbolObject == null) symbolObject = GetComponent<Reel.ReelObjectSymbol>();
            if (imageComponent == null) imageComponent = GetComponent<Image>();

            // These are read once here, so each restore returns to the sprite and size the Image
            // had at load time.
            defaultSprite = imageComponent.sprite;
            defaultSize = imageComponent.rectTransform.sizeDelta;

            // A zero overrideSize means no override, so the blur sprite's own pixel rect is used;
            // for example, a 128x256 sprite gives a 128x256 image while spinning.
            if (overrideSize != Vector2.zero) {
                applySize = overrideSize;
            } else {
                applySize = blurSprite.rect.size;
            }

            symbolObject.RegisterCallback(OnStateChange);
        }

        private void OnStateChange(Reel.ReelObjectSymbol symbolObj, Reel.ReelSymbolState state) {
            // Any state other than Idle, ExitSpin or Spining leaves the image as it is.
            if (state == Reel.ReelSymbolState.Idle || state == Reel.ReelSymbolState.ExitSpin) {
                imageComponent.sprite = defaultSprite;
                imageComponent.rectTransform.sizeDelta = defaultSize;
                imageComponent.rectTransform.ForceUpdateRectTransforms();
            } else if (state == Reel.ReelSymbolState.Spining) {
                imageComponent.sprite = blurSprite;
                imageComponent.rectTransform.sizeDelta = applySize;
                imageComponent.rectTransform.ForceUpdateRectTransforms();
            }
        }
    }
}
