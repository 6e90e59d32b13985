// Joined from MinoDex.Fish9.FrameView (the family copy of the shared fish framework), namespace changed to MinoDex.Fish5.
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
	public class FrameView : MonoBehaviour
	{
		private Game game;
		
		private bool gameStart;
		private double _curTime = 0;
		public double curTime {
			get{
				return _curTime;
			}
		}

		[SerializeField]
		private Text timeText;
		private int displayCurrentTime;





		public FrameView(FishGameController gvc)
		{

		}

		

		/// <summary>
		/// Shows the starting time as whole seconds. The minutes:seconds countdown appears only
		/// after StartGame and the first SetCurTime.
		/// </summary>
		public void Init(Game tempGame)
		{
			game = tempGame;
			_curTime = game.curGameTime;
			timeText.text = ((int)_curTime).ToString();
		}

		public void SetCurTime(double deltaTime)
		{
			if (gameStart)
			{
				_curTime += deltaTime;
                // Remaining seconds round up: maxGameTime 180 and _curTime 61.2 give ceil(118.8) =
                // 119, shown as "1:59". Counting stops once _curTime reaches maxGameTime.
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
