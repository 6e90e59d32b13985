/*
 * Keeps the round clock. Init loads the elapsed time from a Game, and SetCurTime adds frame time
 * while the clock runs. The display counts down the remaining time as m:ss and stops itself at
 * maxGameTime. FishGameController reads curTime to move the groups.
 */
using UnityEngine.UI;
using UnityEngine;

namespace MinoDex.Fish {
    public class FrameView : MonoBehaviour {
        Game game;
        bool gameStart;
        double _curTime;
        public double curTime { get { return _curTime; } }

        [SerializeField]
        Text timeText;
        int displayCurrentTime;
        
        public FrameView(FishGameController gvc) {

        }

        public void Init(Game tempGame) {
            game = tempGame;
            _curTime = game.curGameTime;
            // Until the first SetCurTime, the label shows the elapsed seconds as a plain integer,
            // not the m:ss countdown.
            timeText.text = ((int) _curTime).ToString();
        }

        public void SetCurTime(double deltaTime) {
            if (gameStart) {
                _curTime += deltaTime;
                // The remaining time is rounded up. For example, 299.4 seconds left shows
                // 300, which is 5:00.
                displayCurrentTime = (int) System.Math.Ceiling(game.maxGameTime - _curTime);
                // A value of 125 seconds left shows "2:05", because the seconds are padded to two
                // digits.
                timeText.text = displayCurrentTime / 60 + ":" + (displayCurrentTime % 60).ToString("00");

                // The clock stops counting once it reaches maxGameTime, even if EndGame has not
                // been called yet.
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
