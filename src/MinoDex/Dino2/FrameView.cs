/*
 * Keeps the round clock. Init loads the elapsed time, and SetCurTime adds frame deltas only
 * between StartGame and either EndGame or maxGameTime, showing the remaining time as m:ss;
 * FishGameController reads curTime to move the fish.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Dino2
{
	public class FrameView:MonoBehaviour
	{
		private FishGameController gvc;
		private Game game;
		private bool gameStart;

		private double _curTime;
		[SerializeField]
		private Text timeText;
		private int displayCurrentTime;
		public double curTime
		{
			get {
				return _curTime;
			}
		}

		public FrameView(FishGameController gvc)
		{
			this.gvc = gvc;
		}

		public void Init(Game tempGame)
		{
			this.game = tempGame;
			this._curTime = game.curGameTime;

			// Before the clock starts, the label shows elapsed whole seconds, not the m:ss
			// countdown.
			timeText.text = ((int)_curTime).ToString();
		}

		public void SetCurTime(double deltaTime)
		{
			if (gameStart) {
				_curTime += deltaTime;

				// Rounded up: with max 300 and elapsed 10.4 it shows 290 as "4:50".
				displayCurrentTime = (int)System.Math.Ceiling(game.maxGameTime - _curTime);
				timeText.text = (displayCurrentTime / 60) + ":" + (displayCurrentTime % 60).ToString ("00");

				// The clock stops itself once elapsed time reaches maxGameTime, so later calls
				// change nothing.
				if (_curTime >= game.maxGameTime){
					gameStart = false;
				}
			}
		}

		public void StartGame()
		{
			gameStart = true;
		}

		public void EndGame(){
			gameStart = false;
		}
	}
}
