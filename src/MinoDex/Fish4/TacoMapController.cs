/*
 * Rotates a background in 60-degree steps while the map is shown. Each step turns over 2 seconds
 * and then waits 8 seconds before the next, until HideMap stops the loop.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class TacoMapController : MonoBehaviour
    {
        private bool rotateC = false;
        private int tweenId;

        private int rotate = 60;
        private int tweenRId;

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

        private void RotateBackground()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0, 0, rotate), 2f).setOnComplete(()=>
            {
                // After the step to 360 degrees, the rotation is reset to identity and the target
                // restarts at 60. Targets therefore run 60, 120, up to 360, then 60 again.
                if (rotate == 360)
                {
                    gameObject.transform.localRotation = Quaternion.identity;
                    rotate = 0;
                }
                rotate += 60;
                tweenRId = LeanTween.value(gameObject, 0, 1, 8f).setOnComplete(()=>{
                    // rotateC is checked after the wait, so a hidden map does not restart
                    // rotation.
                    if (rotateC)
                    {
                        RotateBackground();
                    }
                }).id;
            }).id;
        }
    }
}
