/*
 * Tailors the free-spin panel: plays a panel sound when shown and counts the win texts up over a
 * fixed two seconds with a coin sound. The count ends with a one-off collected sound.
 * UpdateCoinWin starts two tweens whose ids CancelCoinLoopTween cancels, and CancelCoinLoopTween
 * then writes the final values straight away. counterForCoinCollectedSfx makes the collected sound
 * play once per count, whether the tween completes or is cancelled first.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
	public class Room3100FreeSpinController : SM_FreeSpinControllerManagerV3 
	{
		/// <summary>
		/// True from starting the looping coin sound until the collected sound plays; whichever of
		/// completion or cancel sees it true plays the sound and clears it.
		/// </summary>
		private bool counterForCoinCollectedSfx;
		public AudioClip coinCollectedSfx;
		
		public override void ShowPanel (bool boolean)
		{
			if(boolean)
				GameAudioManager.instance.PlaySfx(GameAudioManager.GetInstance<Room3100AudioManager>().gamePanel, null,false);
			
			base.ShowPanel (boolean);
		}
		protected override void UpdateCoinWin ()
		{
			float dur = 0;
			dur = CoinLoopTime ();

			if (audioManager != null) 
			{
				if (audioManager.asCoinSfx != null) {
					counterForCoinCollectedSfx = true;
					// With a dedicated coin source the coin sound loops; without one it plays once
					// on the shared multi source.
					audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                } else {
					audioManager.PlayMultiSfx (audioManager.clip.coinSfx, audioManager.asMultiSource, false);
				}
			}
			coinWinTween = LeanTween.value(textFreeSpinWin, 0f, 1f, dur).setOnUpdate((amount) =>  { 
				// amount runs from 0 to 1, so with totalWin 5000 the text counts from 0 to 5,000,
				// with group separators and at least one digit.
				textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0"); 
			}).setOnComplete(()=>{
				if (audioManager != null) {
					if (audioManager.asCoinSfx != null) {
						if (counterForCoinCollectedSfx)
						{
							audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
							counterForCoinCollectedSfx = false;
                        }
						else
						{
							audioManager.StopCoinSourceSfx();
						}
					} else {
						audioManager.StopMultiSourceSfx ();
					}
					
				}
				}).id;
				
			totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0f, 1f, dur).setOnUpdate((modifier) =>  { 
                // The running total starts at store_previousAmount and adds this spin's win; on
                // completion it is overwritten with freeSpinsTotalCoinsWin to land on the exact
                // total.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + (double)modifier * spinManager.slotdata.totalWin).ToString("###,###,###,##0"); }).setOnComplete(()=>{
					textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
				}).id;
		}

		public override float CoinLoopTime ()
		{
            // Fixed count-up length in seconds, whatever the win size.
            return 2f;
		}

		public override void CancelCoinLoopTween ()
		{
			LeanTween.cancel (coinWinTween);
			LeanTween.cancel (totalCoinWinTween);
			
			if (audioManager != null) {
				if (audioManager.asCoinSfx != null)
                {
					if (audioManager.asCoinSfx != null) {
						// On cancel the collected sound plays only if this spin won something and
						// the sound has not already played.
						if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx) {
							audioManager.PlayCoinSfx (coinCollectedSfx, audioManager.asCoinSfx, false);
							counterForCoinCollectedSfx = false;
						} else {
							audioManager.StopCoinSourceSfx();
						}
					}
				} 
				else {
					SoundManager.StopSFX();
				}
				
				// Both texts jump to their final values, which happens only when audioManager is
				// non-null because the writes sit inside that check.
				textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString ("###,###,###,##0");
				textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
			}
		}
	}
}
