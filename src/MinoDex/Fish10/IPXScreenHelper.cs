/*
 * On iPhone only, narrows a UI rect by 125 units when the screen width-to-height ratio is between
 * 2.1 and 2.2; other platforms and ratios leave it unchanged.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
	public class IPXScreenHelper : MonoBehaviour
	{
		[SerializeField] private RectTransform rectTransform;
		
		private void Awake () {
			if (Application.platform != RuntimePlatform.IPhonePlayer) {
				return;
			}

			float screenWidth = Screen.width;
			float screenHeight = Screen.height;
			
			// For example, 2160 by 1000 gives 2.16, which is in range; a portrait screen gives a
			// ratio below 1 and never matches.
			float ratio = screenWidth / screenHeight;
			if(ratio  >= 2.1 && ratio <= 2.2) {
				rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x - 125, rectTransform.sizeDelta.y);
			}
		}
	}
}
