/*
 * Adjusts a UI Image's size, sprite, fill amount and alpha, falling back to the Image on the same
 * GameObject when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class ImageComponentHelper : MonoBehaviour
	{
        #region Properties and Member
        [SerializeField] Image imageComponent = null;
		[SerializeField] Vector2 customSizeOffset = Vector2.one;

		#endregion

		#region Recall Functions
		void Awake ()
		{
			if (imageComponent == null)
			{
				imageComponent = GetComponent<Image> ();
			}
		}

		public void SetDeltaSize(Vector2 size)
        {
			imageComponent.rectTransform.sizeDelta = size;
        }

		public void ReplaceImageAndApplySize (Sprite targetSprite)
        {
			imageComponent.sprite = targetSprite;
			// Size is the sprite's pixel rect scaled per axis by customSizeOffset; e.g. a 64×32
			// sprite with offset (2, 1) becomes 128×32.
			imageComponent.rectTransform.sizeDelta = new Vector2 (targetSprite.rect.size.x * customSizeOffset.x, targetSprite.rect.size.y * customSizeOffset.y);
        }

		public void ApplyFillAmount (float value)
        {
			imageComponent.fillAmount = value;
		}

		public void ColorFadeOut (float duration)
        {
			// LeanTween moves alpha from its current value to 0 over duration. Each update
			// rebuilds the colour because Color is a struct, and RGB stays unchanged.
			LeanTween.value (gameObject, imageComponent.color.a, 0f, duration).setOnUpdate(
				(float value)=>
                {
					imageComponent.color = new Color (imageComponent.color.r, imageComponent.color.g, imageComponent.color.b, value);
				}
				);
        }
		#endregion
	}
}
