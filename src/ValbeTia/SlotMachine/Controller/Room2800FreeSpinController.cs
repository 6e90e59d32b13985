/*
 * Counts the free-spin win and the running total up on two text meshes over a fixed two seconds,
 * with coin sounds. UpdateCoinWin starts two LeanTween value tweens and a looping coin sound.
 * Either the tweens' completion or CancelCoinLoopTween ends that sound, and
 * counterForCoinCollectedSfx makes the collected clip play once between those two paths. Both
 * paths leave the texts at their final amounts, and Awake fills the panel's sprite name arrays
 * before the base setup.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Controller
{
	public class Room2800FreeSpinController : SM_FreeSpinControllerManagerV3
	{
		/// <summary>
		/// Set when the looping coin sound starts on the dedicated coin source and cleared once the
		/// collected clip has played, so completion and cancel don't both play it.
		/// </summary>
		private bool counterForCoinCollectedSfx = false;

		public AudioClip coinCollectedSfx;

		public Room2800FreeSpinController():base()
		{
			
		}

		protected override void UpdateCoinWin()
		{
			float duration = 0f;
			duration = this.CoinLoopTime ();

			if(audioManager!=null){
				if (audioManager.asCoinSfx != null) {
					counterForCoinCollectedSfx = true;
					audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
				} else {
					audioManager.PlayMultiSfx (audioManager.clip.coinSfx, audioManager.asMultiSource);
				}
			}
			// The tween value runs from 0 to 1 and scales totalWin, so with totalWin 1000 an
			// amount of 0.5 shows "500". The format prints 0 as "0" and 1234567 as "1,234,567".
			this.coinWinTween = LeanTween.value (textFreeSpinWin, 0f, 1f, duration)
				.setOnUpdate((float amount) =>{
					textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
				})
				.setOnComplete(() => {
					if(audioManager!=null){
						if (audioManager.asCoinSfx != null) {
							if(counterForCoinCollectedSfx){
								audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx);
								counterForCoinCollectedSfx = false;
							}
							else{
								audioManager.StopCoinSourceSfx();
							}
						}
						else{
							audioManager.StopMultiSourceSfx();
						}
					}

				}).id;

			this.totalCoinWinTween = LeanTween.value (textFreeSpinTotalWin, 0f, 1f, duration)
				.setOnUpdate ((float modifier) =>  {
					// store_previousAmount is the total before this spin, so the total climbs from
					// it by this spin's win, and on completion it snaps to freeSpinsTotalCoinsWin.
					textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = (store_previousAmount + (modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
				})
				.setOnComplete (() => {
					textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
				}).id;

		}

		public override float CoinLoopTime()
		{
			return 2f;
		}

		public override void CancelCoinLoopTween()
		{
			LeanTween.cancel( this.coinWinTween );
			LeanTween.cancel( this.totalCoinWinTween );

			if (audioManager != null) {
				if (audioManager.asCoinSfx != null) {
					if (audioManager.asCoinSfx != null) {
						if ((spinManager.slotdata.totalWin > 0) && counterForCoinCollectedSfx) {
							audioManager.PlayCoinSfx (coinCollectedSfx, audioManager.asCoinSfx);
							counterForCoinCollectedSfx = false;
						} else {
							audioManager.StopCoinSourceSfx ();
						}
					} else {
						audioManager.StopMultiSourceSfx ();
					}
				} else {
					SoundManager.StopSFX ();
				}

				textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
				textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
			}
		}

		protected override void Awake()
		{
			this.freeSpinPanelLangCN = new string[]{"TotalBetTxt_CN",
				"FreeSpinStart_CN",
				"WinTxt_CN",
				"FreeSpinTotalWin_CN",
				"FreeSpinLeft_CN"
			};

			this.freeSpinPanelLangEN = new string[]{"TotalBetTxt",
													"FreeSpinStart",
														"WinTxt",
													"FreeSpinTotalWin",
													"FreeSpinLeft"
			};
			base.Awake ();
		}

	}
}
