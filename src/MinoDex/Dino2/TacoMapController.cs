/*
 * Turns this object about z in 60 degree steps while the map is shown; each step tweens for 2
 * seconds and then waits 8 seconds before the next, and HideMap stops the chain.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
	public class TacoMapController : MonoBehaviour
	{

		int tweenId;
		int tweenRId;
		bool rotateC = false;

		int rotate = 60;
		public void ShowMap()
		{
			LeanTween.cancel(tweenId);
			LeanTween.cancel(tweenRId);
			gameObject.SetActive(true);
			rotateC = true;
			rotate = 60;
			RotateBackground();
			gameObject.transform.localRotation = Quaternion.identity;
		}

		public void HideMap()
		{
			LeanTween.cancel(tweenId);
			LeanTween.cancel(tweenRId);
			gameObject.SetActive(false);
			rotateC = false;
			rotate = 60;
		}

		void RotateBackground()
		{
			LeanTween.cancel(tweenId);
			LeanTween.cancel(tweenRId);
			tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0, 0, rotate), 2).setOnComplete(() =>
			{

				// After the 360 step the rotation resets to identity, so the targets cycle 60, 120
				// and on up to 360, then start again at 60.
				if (rotate == 360)
				{
					gameObject.transform.localRotation = Quaternion.identity;
					rotate = 0;
				}

				rotate = rotate + 60;
				tweenRId = LeanTween.value(gameObject, 0, 1, 8).setOnComplete(() =>
				{
					if (rotateC)
					{
						RotateBackground();
					}
				}).id;
			}).id;
		}

	}
}
