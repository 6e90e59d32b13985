/*
 * Shows the game countdown. Init reads the game's elapsed time, and SetCurTime adds frame time
 * only between StartGame and EndGame, showing the time left as minutes and seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_FrameView : MonoBehaviour
    {
        private Dino_GameController gvc;
        private Dino_Game game;
        private bool gameStart;

        [SerializeField]
        private Text timeText;

        private int displayCurrentTime;
        private double _curTime;

        public double curTime => _curTime;

        public Dino_FrameView(Dino_GameController gvc)
        {
            this.gvc = gvc;
        }

        public void Init(Dino_Game tempGame)
        {
            game = tempGame;

            _curTime = game.curGameTime;
            // Shows elapsed time as minutes and seconds: 125 gives 2:05.
            timeText.text = ((int)_curTime / 60) + ":" + (_curTime % 60f).ToString("00");
        }

        public void SetCurTime(double deltaTime)
        {
            if (gameStart)
            {
                _curTime += deltaTime;
                // The time left is rounded up, so a max of 180 with 59.2 elapsed shows 121,
                // printed as 2:01.
                displayCurrentTime = (int)System.Math.Ceiling(game.maxGameTime - _curTime);
                timeText.text = (displayCurrentTime / 60) + ":" + (displayCurrentTime % 60).ToString("00");

                // Counting stops once elapsed time reaches the maximum.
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
