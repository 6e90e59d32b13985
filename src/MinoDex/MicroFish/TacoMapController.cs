/*
 * Spins a map background in 60 degree steps, each a 2 second rotation followed by an 8 second
 * pause, for as long as the map is shown.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class TacoMapController : MonoBehaviour
    {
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

        private bool rotateC;
        private int rotate = 60;
        private int tweenId;
        private int tweenRId;


        private void RotateBackground()
        {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            // Targets go 60, 120 and so on up to 360; reaching 360 snaps to identity and restarts
            // at 60, so one full turn takes 60 seconds.
            tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0, 0, rotate), 2f).setOnComplete(
                () =>
                {
                    if (rotate == 360)
                    {
                        gameObject.transform.localRotation = Quaternion.identity;

                        rotate = 0;
                    }

                    rotate += 60;

                    tweenRId = LeanTween.value(gameObject, 0f, 1f, 8f).setOnComplete(
                                () =>
                                {
                                    // rotateC ends the chain once HideMap has run, alongside the
                                    // tween cancels there.
                                    if (rotateC)
                                    {
                                        RotateBackground();
                                    }
                                }).id;

                }).id;
        }
    }
}
