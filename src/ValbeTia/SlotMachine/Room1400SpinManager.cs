/*
 * Runs the spin-result sequence for this room. OnReelStopped waits for inSpinning to clear, then
 * starts ResultPresentation. That picks a jackpot sequence, a win presentation, or an immediate
 * finish. Each path ends in OnFinishPlayWinLineAnimation, either directly, as the win-line
 * animation callback, or handed to the jackpot event. The running presentation is kept in
 * coResultPresentation, so a new spin or free-spin request can stop it and cancel the line
 * manager's win-line coroutine first. Free-spin entry, exit and the extra-spin banner also swap
 * background music and toggle the free-spin controller's spin button.
 */
using ValbeTia.SlotMachine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine
{
public class Room1400SpinManager : ReelSpinManagerV2
{
	/// <summary>
	/// Raised by DoJackpotTriggerEvent with the jackpot type, the amount and
	/// OnFinishPlayWinLineAnimation. The subscriber is handed the call that ends the presentation.
	/// </summary>
	public static event JackpotTriggerAction OnTriggerJackpotEventRoom1400;

	/// <summary>
	/// Looked up before base.Awake runs, so it is already set if base setup reaches overridden
	/// members.
	/// </summary>
	private SM_FreeSpinControllerManagerV3 freeSpinController;
	private int bigWinRatioRoom1400 = 10;

	protected override void Awake()
	{
		freeSpinController = FindObjectOfType<SM_FreeSpinControllerManagerV3>();
		base.Awake();
	}

    protected override System.Collections.IEnumerator ResultPresentation(SpinManager.Type spinType)
    {
				SpecialEventChecking (spinType);
				// A jackpot needs a subscriber, a jackpotType other than -1 and a positive amount.
				// Failing any of these, a coin win still gets the normal presentation.
				if (OnTriggerJackpotEventRoom1400 != null && jackpotType != -1 && slotdata.jackpotAmount > 0) {
					SlotMachineEvent.DoJackpotEvent (true);
					DoJackpotTriggerEvent ();
				} else if (totalCoinsWin > 0) {
						// The wait below is this duration plus 0.5s; a returned 0 still waits
						// 0.5s.
						float waitTime = reelsLineManager.CheckFiveOfAKind (winningSymbolsList);

						ShowAllWins ();
						DimNotWinningIcon ();
						float winlinePlayTime = 0;
						bool isItBigWin = IsBigWin (currentMode, totalCoinsWin);

						if (currentSlotMachine is ICustomAudio) {
								((ICustomAudio)currentSlotMachine).WinLineSfx (out winlinePlayTime);
						}

						yield return new WaitForSeconds (waitTime + 0.5f);

						// A big win takes precedence over the five-of-a-kind coin loop.
						// UpdateCoinLoop gets 1 for five-of-a-kind and 0 otherwise.
						if (isItBigWin == true) {
								slotdata.totalWin = totalCoinsWin;
								inBigWin = true;
								SlotMachineEvent.DoBigWinEvent (true);
								currentSlotMachine.ShowBigWin ();
						} else if (slotdata.totalWinOfAKind == 5) { 
								StartCoroutine (UpdateCoinLoop (1f));
						} else {
								StartCoroutine (UpdateCoinLoop (0f));
						}

						// Only a manual spin with no respins and no auto spin replays the win
						// lines after 3s. Other cases finish at once. The spin button reappears
						// earlier only in normal mode with no free spins counted.
						if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable ()) {
								if (currentMode == SpinManager.SpinMode.NormalSpinMode && slotdata.freeSpinTotalCount == 0)
										SM_PlayControllerManager.ShowSpinButton (REEL_WAIT_TIME);
								yield return new WaitForSeconds (3f);
								StopIconAnimate ();
								PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
						} else {
								OnFinishPlayWinLineAnimation ();
						}
				} else {
					OnFinishPlayWinLineAnimation ();
				}
	}

	protected override void DoJackpotTriggerEvent()
	{
		// After 1s, each visible icon whose id text begins with "5" is pulled to z -0.6. It is
		// scaled to 1.2 over 0.5s, plays "5-Animate", and scales back to 1 after another 2.5s.
		LeanTween.delayedCall(1f, () => {
			DimNotWinningIcon();
			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
							ReelManager tmpReelManager = slotReelsObject[col].GetComponent<ReelManager>();
							SlotIconManager slotIcon = tmpReelManager.GetSlotIconManagerOnRow(row);
							int slotIconName = slotIcon.Icon;

							var checkIcon = slotIconName.ToString().StartsWith("5");
							if (checkIcon)
							{
								if (slotIcon != null)
								{
									slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
								}
								audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
								LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
								{
									if (slotIcon != null)
									{
										slotIcon.GetSpriteAnimator().Play("5-Animate");
									}

									LeanTween.delayedCall(2.5f, () =>
									{
										if (slotIcon != null)
										{
											LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
										}
									});
								});
							}
				}
			}
		});

		// Timed from the call, not from the chain above. That chain ends at 1 + 0.5 + 2.5 + 0.5 =
		// 4.5s, so the icons are back to scale before the event fires.
		LeanTween.delayedCall(5.5f, () =>
		{
			OnTriggerJackpotEventRoom1400 (jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
		});
	}

	/// <summary>
	/// The button stays disabled until HideExtraFreeSpin's rise completes. The banner drops over
	/// 1s, waits 1s, then rises over 1s.
	/// </summary>
	protected override void ShowExtraFreeSpin ()
	{
		freeSpinController.EnableSpinButton(false);
		LeanTween.moveY (ExtraFreeSpinContent (), 0.0f, 1.0f).setEase (LeanTweenType.easeInBounce).setOnComplete (HideExtraFreeSpin);
	}
	protected override void HideExtraFreeSpin ()
	{
		float waitDelay = 1.0f;
		LeanTween.moveY (ExtraFreeSpinContent (), 3.5f, 1.0f).setDelay (waitDelay).setEase (LeanTweenType.easeOutBounce).setOnComplete (() => {
			freeSpinController.EnableSpinButton(true);
			PrepareNextFreeSpin ();
		});
		LeanTween.alpha (FadeBackground (), 0.0f, 1.0f).setDelay (waitDelay);
	}

	public override void ResetDisplay ()
	{
		// Delays the base reset by 0.5s.
		LeanTween.delayedCall (0.5f, () => {
			base.ResetDisplay();
		});
	}

	/// <summary>
	/// Waits the quick-spin time, disables the stop controls, then awaits the reel stop animation
	/// before starting OnReelStopped without waiting for it.
	/// </summary>
	protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
    {
        Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
        float waitTime = GetWaitTimeIfQuickSpin();
        yield return new WaitForSeconds(waitTime);
        
        if (spinType == SpinManager.Type.Spin)
        {
            SM_PlayControllerManager.DisableSpinButton();
        }
        
        if (remainingFreeSpin >= 0)
        {
            SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
        }
        
        yield return StartCoroutine(StopReelAnimation());
        StartCoroutine(OnReelStopped(spinType));
    }

    /// <summary>
    /// Stops every column at once, firing the first-reel event on column 0 and flagging the last
    /// column.
    /// </summary>
    private void InstantStopReelsSpin(SpinManager.Type spinType)
	{
		SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
		for (int i = 0; i < currentSlotMachine.Cols (); i++) {
			if (i == 0) {
				TriggerFirstReelStopEvent ();
			}
			bool lastReel = (i == currentSlotMachine.LastCol ());

			slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, lastReel, true);
			OnThisReelStop (slotReelsObject [i], i);
		}

        StartCoroutine(OnReelStopped(spinType));
    }

    protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
    {
        ResetTotalWin();
        SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
        // In normal mode with no jackpot and no auto spin, the flag is cleared here so there is no
        // wait. Otherwise the loop yields a frame at a time until other code clears it.
        if (jackpotType == -1 && currentMode == SpinManager.SpinMode.NormalSpinMode && !IsAutoSpinAvailable())
            inSpinning = false;
        
        while (inSpinning)
        {
            yield return true;
        }
        
        DispatchUpdateDisplayEvent();
        // Kept so GetSpinInfo and GetFreeSpinInfo can stop it.
        coResultPresentation = StartCoroutine(ResultPresentation(spinType));
    }

    protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
    {
        reelsLineManager.CancelWinLineCoroutine();
        if (coResultPresentation != null)
        {
            StopCoroutine(coResultPresentation);
        }

        yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
    }

    public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
    {
        SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
        reelsLineManager.CancelWinLineCoroutine();
        if (coResultPresentation != null)
        {
            StopCoroutine(coResultPresentation);
        }

        // The request is dropped while spinning, but only after the button is hidden and the
        // presentation stopped.
        if (inSpinning)
        {
            yield break;
        }

        yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
    }

    protected override void CleanFreeSpinCoinWin()
    {
        LeanTween.delayedCall(0.5f, () => {
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin ();
        });
    }

    public override void ExitFreeSpinMode()
    {
					totalCoinsWin = 0;

					SM_PlayControllerManager.Instance.ResetCoinTxtSize();
					SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
					WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager, audioMixerManager.clip.normalWinBgm, true);
					base.ExitFreeSpinMode();
    }

	protected override void DimNotWinningIcon(){
			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
					ReelManager tmpReelManager = slotReelsObject[col].GetComponent<ReelManager>();
					SlotIconManager slotIcon = tmpReelManager.GetSlotIconManagerOnRow(row);

					slotIcon.HighLightWinAndSpecialSymbol();
                    
					if (slotIcon.isWinningSymbol)
					{
						// Winning icons are pulled forward by row: row 0 gets z -0.3, row 2 gets
						// -0.4.
						slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.3f - row * 0.05f);
					}

				}

			}
	}

	public override void EnterFreeSpinMode(){
		WinBgmGameAudioManager.ChangeWinBgmWith (audioMixerManager, audioMixerManager.clip.freeWinBgm, true);
		base.EnterFreeSpinMode ();
	}

    protected override System.Collections.IEnumerator EnterFreeSpinEffect(bool callFromLogin)
    {
        // Not an iterator, so the highlight runs when this is called, before the base enumerator
        // is iterated.
        HighLightFreeSpinSymbol();
        return base.EnterFreeSpinEffect(callFromLogin);
    }

    private void HighLightFreeSpinSymbol(){
		for (int col = 0; col < slotReelsObject.Length; col++)
		{
			for (int row = 0; row < currentSlotMachine.Rows(); row++)
			{
				ReelManager tmpReelManager = slotReelsObject[col].GetComponent<ReelManager>();
				SlotIconManager slotIcon = tmpReelManager.GetSlotIconManagerOnRow(row);

				slotIcon.HighLightWinAndSpecialSymbol();
			}
		}
	}
	/// <summary>
	/// The climax effect needs reel index 1 and at least two jackpot or two free-spin icons; bonus
	/// icons are ignored.
	/// </summary>
	protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex){

		if (totalJackpotIcon >= 2 && currentReelIndex == 1) {
			return true;
		}
		else if (totalFreeSpinIcon >= 2 && currentReelIndex == 1){
			return true;
		}
		return false;
	}

	public override int BigWinRatio(){
		return bigWinRatioRoom1400;
	}

	/// <summary>
	/// Stops animation on the visible rows only.
	/// </summary>
	private void StopIconAnimate(){
		for (int col = 0; col < slotReelsObject.Length; col++)
		{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
						ReelManager tmpReelManager = slotReelsObject[col].GetComponent<ReelManager>();
						SlotIconManager slotIcon = tmpReelManager.GetSlotIconManagerOnRow(row);
						slotIcon.StopAnimateIcon ();
				}
		}
	}
}
}
