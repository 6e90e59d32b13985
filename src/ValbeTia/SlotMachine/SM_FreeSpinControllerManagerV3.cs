/*
 * Drives the free-spin panel: a spin button that skips ahead to the next free spin, bet and win
 * texts, and tweens that count up the latest win and running total. After each spin,
 * FreeSpinInfoIntergration updates the texts and adds the win to the total. For non-big wins it
 * then starts two parallel tweens whose ids are stored. CancelCoinLoopTween stops those tweens and
 * sets the final values. The spin button and CancelCoinLoopTween both cut the count-up short.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine {
	public class SM_FreeSpinControllerManagerV3 : SM_FreeSpinControllerManagerV2 {
		public int coinWinTween;
		public int totalCoinWinTween;

		public tk2dUIItem spinBtn;
		protected ReelsLineManager reelsLineManager;

		/// <summary>
		/// The running total from before the latest win is added, so the total tween counts up from
		/// the old figure rather than from zero.
		/// </summary>
		protected long store_previousAmount;

		protected override void OnEnable()
		{
			if (spinBtn != null) {
				spinBtn.OnClick += SpinBtn;
			}

			// Subscribing in OnEnable and unsubscribing in OnDisable keeps one handler attached
			// across enable and disable cycles.
			base.OnEnable ();
			
		}

		protected override void OnDisable()
		{
			if (spinBtn != null) {
				spinBtn.OnClick -= SpinBtn;
			}

			base.OnDisable ();
		}

		protected override void Awake()
		{
			reelsLineManager = FindObjectOfType<ReelsLineManager> ();
			LanguageManager.Register (this);

			base.Awake ();
		}

		/// <summary>
		/// Ignored during a big win or when no free spins are set. Win lines, count-up tweens and
		/// any pending next-move coroutine stop first, so only the requested spin moves on.
		/// </summary>
		private void SpinBtn() {
			if (spinManager.slotdata.freeSpinTotalCount > 0 && !spinManager.inBigWin) {
				reelsLineManager.CancelWinLineCoroutine ();
				CancelCoinLoopTween ();

				if (spinManager.freeSpinNextMoveCoroutine != null) {
					spinManager.StopCoroutine (spinManager.freeSpinNextMoveCoroutine);
				}

				spinManager.ContinueNextFreeSpin ();
				ShowSpinButton (false);
			}
		}

		public override void ShowSpinButton(bool boolean) {
			if (spinBtn != null) {
				spinBtn.gameObject.SetActive (boolean);
			}
		}

		protected override void FreeSpinRemaining(int remainingFreeSpin)
		{
			// For example, 3 remaining of 10 shows "3/10".
			textFreeSpinLeft.GetComponent<EasyFontTextMesh>().Text = remainingFreeSpin.ToString() + "/" + spinManager.slotdata.freeSpinTotalCount;
		}

		protected override void FreeSpinInfoIntergration(ValbeTia.SlotMachine.Model.SlotData data)
		{
			int betValue = spinManager.slotdata.betValue;
			int lineBet = spinManager.slotdata.lineBet;
			int lineActive = spinManager.slotdata.totalLines;
			long winCoins = spinManager.slotdata.totalWin;
			// For example, 20 lines × line bet 5 × bet value 2 gives 200.
			int totalBet = lineActive * lineBet * betValue;

			// This format always shows at least one digit: 1234567 becomes "1,234,567" and 0
			// becomes "0".
			textFreeSpinBetValue.GetComponent<EasyFontTextMesh>().Text = betValue.ToString("###,###,###,##0");
			textFreeSpinLineBet.GetComponent<EasyFontTextMesh>().Text = lineBet.ToString("###,###,###,##0");
			textFreeSpinTotalLines.GetComponent<EasyFontTextMesh>().Text = lineActive.ToString();
			textFreeSpinTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");

			store_previousAmount = freeSpinsTotalCoinsWin;
			freeSpinsTotalCoinsWin += winCoins;
			spinManager.slotdata.freeSpinsTotalCoinsWin = freeSpinsTotalCoinsWin;

			if (winCoins > 0) {
				// Big wins get no count-up here. Smaller wins animate, and a zero win is written
				// at once.
				if (!spinManager.IsBigWin (spinManager.currentMode, spinManager.slotdata.totalWin)) {
					UpdateCoinWin ();
				}
			} else {
				textFreeSpinWin.GetComponent<EasyFontTextMesh> ().Text = winCoins.ToString ("###,###,###,##0");
			}
		}

		protected override void UpdateCoinWin()
		{
			float loopTime = 0f;
			loopTime = CoinLoopTime ();

			// Each update scales totalWin by the 0→1 progress. At 0.5 with totalWin 1000, the text
			// shows "500", and the total text shows the previous amount plus 500.
			coinWinTween = LeanTween.value (textFreeSpinWin, 0f, 1f, loopTime).setOnUpdate (delegate(float amount) {
				if(audioManager != null) {
					audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
				}

				textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0"));
			}).setOnComplete (delegate() {
				if(SM_TopUIBarManager.Instance != null) {
					SM_TopUIBarManager.Instance.TopInfoIntegration(null, -long.MaxValue);
				}

				if(audioManager != null) {
					audioManager.StopMultiSourceSfx ();
				}
			}).id;

			totalCoinWinTween = LeanTween.value (textFreeSpinTotalWin, 0f, 1f, loopTime).setOnUpdate (delegate(float modifier) {
				textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = ((store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0"));
			}).setOnComplete (delegate() {
				// On completion the text is set to the stored total, so the last frame shows the
				// exact sum.
				textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (freeSpinsTotalCoinsWin).ToString ("###,###,###,##0");
			}).id;
		}

		public virtual float CoinLoopTime()
		{
			return 1.5f;
		}

		public override void CancelCoinLoopTween()
		{
			// The stored ids let a cancel stop both count-ups.
			LeanTween.cancel (coinWinTween);
			LeanTween.cancel (totalCoinWinTween);

			if (audioManager != null) {
				// The coin source is stopped when present, otherwise the multi-source, and the
				// SoundManager is used only when there is no audioManager.
				if(audioManager.asCoinSfx != null) {
					audioManager.StopCoinSourceSfx();
				}
				else {
					audioManager.StopMultiSourceSfx();
				}
			} else {
				SoundManager.StopSFX();
			}

			// Writing the final values makes a cancel look like an instant finish.
			textFreeSpinWin.GetComponent<EasyFontTextMesh> ().Text = spinManager.slotdata.totalWin.ToString ("###,###,###,##0");
			textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString ("###,###,###,##0");
		}

		/// <summary>
		/// Turning the tk2dUIItem on or off changes whether the button takes clicks while leaving
		/// it on screen, unlike ShowSpinButton.
		/// </summary>
		public void EnableSpinButton(bool click = true) {
			spinBtn.GetComponent<tk2dUIItem>().enabled = click;
		}

		public override void ChangeLanguage (LanguageData data)
		{
			// A CN locale gets the localized spin sprite and every other locale the default one,
			// before the base class handles the rest.
			if (data.localeCode == LocaleCode.CN) {
				if (spinBtn != null) {
					spinBtn.transform.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn_CN");
				}
			} else {
				if (spinBtn != null) {
					spinBtn.transform.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn");
				}
			}

			base.ChangeLanguage (data);
		}
	}
}
