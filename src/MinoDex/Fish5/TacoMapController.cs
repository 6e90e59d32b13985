/*
 * Rotates the background in 60-degree steps while it is shown. Each step turns to the next
 * multiple of 60 over 2 seconds, then waits 8 seconds before the next step.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class TacoMapController : MonoBehaviour {
        bool rotateC = false;
        int tweenId;
        int tweenRId;

        int rotate = 60;

        public void ShowMap() {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);

            gameObject.SetActive(true);
            rotateC = true;
            rotate = 60;
            RotateBackground();
            gameObject.transform.localRotation = Quaternion.identity;
        }

        public void HideMap() {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            gameObject.SetActive(false);
            rotateC = false;
            rotate = 60;
        }

        void RotateBackground() {
            LeanTween.cancel(tweenId);
            LeanTween.cancel(tweenRId);
            tweenId = LeanTween.rotateLocal(gameObject, new Vector3(0, 0, rotate), 2.0f).setOnComplete(() => {
                // After the 360 step the rotation snaps to identity and the target wraps, so the
                // sequence goes 60, 120, ..., 360, then 60 again and the angle never keeps
                // growing.
                if(rotate == 360) {
                    gameObject.transform.localRotation = Quaternion.identity;
                    rotate = 0;
                }
                rotate += 60;
                tweenRId = LeanTween.value(gameObject, 0, 1, 8.0f).setOnComplete(() => {
                    // HideMap clears rotateC and cancels both tween ids, which ends the loop.
                    if (rotateC) {
                        RotateBackground();
                    }
                }).id;
            }).id;
        }
    }
}
