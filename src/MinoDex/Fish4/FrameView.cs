/*
 * Keeps the round clock: Init loads the elapsed time from the Game, and StartGame and EndGame gate
 * SetCurTime, which adds frame time and shows the time remaining as minutes:seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class FrameView : MonoBehaviour
    {
        private bool gameStart = false;

        private Game game;

        private double _curTime = 0;

        public double curTime
        {
            get
            {
                return _curTime;
            }
        }

        [SerializeField]
        private Text timeText;

        private int displayCurrentTime = 0;


        public FrameView(FishGameController gvc)
        {

        }

        public void Init(Game tempGame)
        {
            game = tempGame;
            _curTime = game.curGameTime;
            // Shows whole elapsed seconds until the first SetCurTime tick switches the text to
            // time remaining.
            timeText.text = ((int)this._curTime).ToString();
        }

        /// <summary>
        /// Stops itself on the frame where elapsed time reaches maxGameTime.
        /// </summary>
        public void SetCurTime(double deltaTime)
        {
            if (gameStart)
            {
                _curTime += deltaTime;

                // Time left is rounded up. Example: max 300, cur 0.4
                // gives 300, shown as "5:00".
                displayCurrentTime = (int)System.Math.Ceiling(game.maxGameTime - _curTime);
                timeText.text = (displayCurrentTime / 60) + ":" + (displayCurrentTime % 60).ToString("00");
                if (_curTime >= game.maxGameTime)
                {
                    gameStart = false;
                }
            }
        }

        public void StartGame()
        {
            gameStart = true;
        }

        public void EndGame()
        {
            gameStart = false;
        }

    }
}
