/*
 * Turns the map background in 60-degree steps: each step rotates for 2 seconds, then waits 8
 * seconds and starts the next while rotateC is true. ShowMap restarts the cycle from zero
 * rotation, and HideMap cancels both tweens and deactivates the object.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class TacoMapController : MonoBehaviour
    {
        private bool rotateC;
        private int rotate = 60;

        private int tweenId;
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

            // Targets run 60, 120 and so on up to 360; after 360 the rotation snaps to identity
            // and rotate becomes 0 + 60 = 60, so the cycle repeats without growing.
            tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0f, 0f, rotate), 2f).setOnComplete(() => {
                if(rotate == 360)
                {
                    gameObject.transform.localRotation = Quaternion.identity;
                    rotate = 0;
                }

                rotate += 60;

                tweenRId = LeanTween.value(this.gameObject, 0f, 1f, 8f).setOnComplete(() => {
                    if (rotateC)
                    {
                        RotateBackground();
                    }
                }).id;
            }).id;

           
        }


        
    }
}
