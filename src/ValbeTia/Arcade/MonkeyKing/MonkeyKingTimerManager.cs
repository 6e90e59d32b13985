/*
 * Shows the betting countdown. While enabled, ActiveTimer is subscribed to the game controller's
 * onTimerTick. Each tick updates the number, turns the timer graphic a further 90 degrees, picks a
 * background by remaining seconds, plays countdown sounds, and shows or hides the panel. Awake
 * resolves references before OnEnable subscribes, and Start hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing {
    public class MonkeyKingTimerManager : MonoBehaviour {
        public GameObject timerPanel;
        public GameObject timerObject;
        public GameObject timerBG;
        public Text timerTxt;
        public Sprite[] timerBGs;

        float currentPosZ;
        [SerializeField]
        public float CountDownTimer {
            get { return countDownTimer; }
            set { countDownTimer = value; }
        }
        public float countDownTimer;

        MonkeyKingGameController gameController;
        Image timerBackgroundImage;
        MonkeyKingAudioManager audioManager;

        private void Awake() {
            gameController = FindObjectOfType<MonkeyKingGameController>();
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
            timerBackgroundImage = timerBG.GetComponent<Image>();
        }
        void Start() {
            timerPanel.GetComponent<CanvasGroup>().alpha = 0;
        }

        private void OnEnable() {
            gameController.onTimerTick += ActiveTimer;
        }

        private void OnDisable() {
            gameController.onTimerTick -= ActiveTimer;
        }

        public void EnableTimer(bool isShow = true) {
            if (isShow) {
                timerPanel.GetComponent<CanvasGroup>().alpha = 1;
            } else {
                timerPanel.GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        /// <summary>
        /// currentPosZ drops 90 per tick and wraps with %, so after four ticks it returns to 0.
        /// Backgrounds use index 2 for 5 or less, index 1 for 6 to 10 and index 0 above that. For a
        /// negative time, the text stays unchanged, countDownTimer is set to 30, which skips both
        /// sound branches, and the panel is hidden.
        /// </summary>
        void ActiveTimer(int time) {
            countDownTimer = time;
            currentPosZ -= 90f;
            currentPosZ %= 360;

            if (countDownTimer <= 5) {
                timerBackgroundImage.sprite = timerBGs[2];
            } else if (countDownTimer <= 10) {
                timerBackgroundImage.sprite = timerBGs[1];
            } else {
                timerBackgroundImage.sprite = timerBGs[0];
            }

            if (countDownTimer >= 0) {
                timerTxt.text = countDownTimer.ToString();
                LeanTween.rotateLocal(timerObject, new Vector3(0, 0, currentPosZ), 0.3f);
            } else {
                countDownTimer = 30;
            }

            // Seconds 5 down to 1 each play a tick sound, and 0 plays the stop sounds instead.
            if (countDownTimer <= 5 && countDownTimer != 0) {
                audioManager.PlayGeneralSfx(audioManager.clip.betCountdownSfx);
            } else if (countDownTimer == 0) {
                audioManager.PlayGeneralSfx(audioManager.clip.betCoundownStopSfx);
                audioManager.PlayUISfx(audioManager.clip.playerStopBetSfx);
            }

            EnableTimer(time >= 0 ? true : false);
        }

        private enum TIME_STATE {
            Green,
            Yellow,
            Red
        }
    }
}
