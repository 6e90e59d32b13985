using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
    public class Room6300HelpManager : HelpManagerV3 {
		public Room6300JackpotGame room6300JackpotGame;

        /// <summary>
        /// Runs the jackpot enter sequence after continuing. The fixed 4.5 s must cover the 0.5 s
        /// delay plus the slash clips spaced 0.8 s apart, or the choices appear before the slashes
        /// end.
        /// </summary>
        protected override void OnClickContinue() {
            base.OnClickContinue();
            StartCoroutine(JackpotEnterAnimationSequence());
        }

        IEnumerator JackpotEnterAnimationSequence()
		{
			/* Start Play Enter Anim */
			StartCoroutine(room6300JackpotGame.PlayJackpotEnterCondition());
			/* Wait, transition time */
			yield return new WaitForSeconds(4.5f);
			/* Complete Event, reset Game will continue after this */
			room6300JackpotGame.CompleteJackpotEnterCondition();
		}
    }
}
