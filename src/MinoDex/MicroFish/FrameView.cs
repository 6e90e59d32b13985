/*
 * Counts elapsed game time and shows the remaining time as minutes:seconds. Init must run first,
 * because SetCurTime reads the game's maximum time. Time advances only between StartGame and
 * EndGame. SetCurTime stops the count by itself once elapsed time reaches the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish {
    public class FrameView : MonoBehaviour {
        Game game;

        bool gameStart = false;


        private double _curTime = 0f;

        public double curTime {
            get { return _curTime; }
        }


        [SerializeField] Text timeText;

        int displayCurrentTime;

        public FrameView(FishGameController gvc) {
        }

        public void Init(Game tempGame) {
            game = tempGame;

            _curTime = game.curGameTime;

            // This shows the raw starting time as whole seconds, not in the minutes:seconds form.
            timeText.text = ((int)_curTime).ToString();
        }

        public void SetCurTime(double deltaTime) {
            if (gameStart == true) {
                _curTime += deltaTime;

                // Rounding up shows 1 rather than 0 during the last partial second;
                // e.g. 59.4 seconds remaining shows 1:00.
                displayCurrentTime = (int)System.Math.Ceiling(game.maxGameTime - _curTime);
                // For example, 125 seconds shows as "2:05".
                timeText.text = (displayCurrentTime / 60).ToString() + ":" + (displayCurrentTime % 60).ToString("00");

                // Stopping here freezes the display; a slight overshoot, ceiling of -0.3, still
                // shows 0:00.
                if (_curTime >= game.maxGameTime) {
                    gameStart = false;
                }
            }
        }

        public void StartGame() {
            gameStart = true;
        }

        public void EndGame() {
            gameStart = false;
        }

    }

}
