/*
 * Scrolls this object's material texture sideways each frame and switches between a slow and a
 * fast speed, together with the cloud animator's playback speed, as the game controller's timer
 * ticks arrive.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing {
    public class ScrollBG : MonoBehaviour {
        private MonkeyKingGameController gameController;
        public GameObject cloud1;
        public float speed;

        private void OnDisable() {
            gameController.onTimerTick -= BoostRollSpeed;
        }

        private void Awake() {
            gameController = FindObjectOfType<MonkeyKingGameController>();
            gameController.onTimerTick += BoostRollSpeed;
            speed = -0.05f;
        }

        public void BoostRollSpeed(int time) {
            if (time > 0) {
                speed = -0.05f;
                cloud1.GetComponent<Animator>().speed = 1;
            } else {
                // A tick of zero or below switches to the fast values only after a one-second
                // delay.
                LeanTween.delayedCall(gameObject, 1f, () => {
                    speed = -0.2f;
                    cloud1.GetComponent<Animator>().speed = 2;
                });
            }
        }

        void Update() {
            // The offset is Time.time times speed, not an accumulated sum, so a speed change makes
            // the texture jump; at 100 s it moves from -5 to -20.
            float changeSpeed = Time.time * speed;
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(changeSpeed, 0f);
        }
    }
}
