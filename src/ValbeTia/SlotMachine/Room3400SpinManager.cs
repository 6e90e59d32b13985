/*
 * Runs one slot room's spin cycle, from parsing server results to stopping the reels and
 * presenting the win. Server JSON fills the scatter wins, mystery scatter wins and free-spin type.
 * PreparingReelStop then stops the reels one column at a time, adding suspense delays, and hands
 * off to OnReelStopped and ResultPresentation. ResultPresentation shows a jackpot, big win or win
 * lines, and OnFinishPlayWinLineAnimation chains the scatter and mystery-scatter effects before
 * handing back to the base class. Each new spin or free spin first cancels every stored coroutine
 * and tween, so nothing from the previous result keeps animating.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.VMLib;
using ValbeTia.Utils;
using SimpleJSON;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;


namespace ValbeTia.SlotMachine {

	public class Room3400SpinManager : ReelSpinManagerV2
  {
    private PlayControllerManagerV4 playController;
    public static event JackpotTriggerAction OnTriggerJackpotEventRoom3400;
    /// <summary>
    /// Handles kept so GetSpinInfo, GetFreeSpinInfo and PrepareInstantStop can stop the matching
    /// coroutine before the next spin starts.
    /// </summary>
    private Coroutine completeActionCO;
    private Coroutine mysteryScatterCO;
    private Coroutine loopAllLineCO;
    private Coroutine onReelStoppedCo;

    /// <summary>
    /// Id of the LeanTween delayed call started by DoScatterTriggerEvent; 0 means none is pending,
    /// and GetSpinInfo cancels it only when it is non-zero.
    /// </summary>
    private int scatterTween;
    /// <summary>
    /// Multiplier on total bet used by IsBigWin; with a bet of 50 the threshold is 500 coins, not
    /// counting scatter coins.
    /// </summary>
    private int room3400BigWinRatio = 10;
    /// <summary>
    /// Seconds the highlighted winning symbols animate before win lines are drawn.
    /// </summary>
    private float symbolAnimationTime = 2.2f;
    /// <summary>
    /// Set to 0 in Start and returned by DelayForEnableSpinButton, so the spin button comes back
    /// with no extra delay.
    /// </summary>
    private float delayEnableSpinTime;
    public float reelWaitTime = 0.3f;
    public float deductReelWaitTime = 0.15f;
    public float startReelTime = 0.1f;
    public float getQuickSpinWaitTime = 0.2f;
    public float bigWinOnHoldTime = 2f;
    public float doMysteryDelay = 0.5f;
    public float nextFreeSpinWinDelay = 8f;
    public float delayHideExtraFreeSpin = 1.5f;
    protected IEnumerator stopReelCo;

    /// <summary>
    /// Written by ProcessWinningScatterData for each spin and cleared by ResetWinningScatter.
    /// </summary>
    protected int scatterSymbol;
    protected int mysteryScatterSymbol;
    protected int numberOfMysteryScatterSymbolsInLine;
    protected int numberOfScatterSymbolsInLine;
    [SerializeField]
    protected int sCoinWin;
    [SerializeField]
    protected int mysterySCoinWin;
    [SerializeField]
    protected int totalSCoinWin;
    /// <summary>
    /// Read from "FreeType" in the server data; used as the icon id that symbols are matched
    /// against when marking mystery scatters.
    /// </summary>
    public int freeSpinType;

    public AudioClip alertSfx;
    /// <summary>
    /// One of the two values InstantReelStopTime picks from at random.
    /// </summary>
    public float maxTimeInstantStop;

    /// <summary>
    /// Cached in Start, index for index with slotReelsObject, so the loops below can use the same
    /// index for both arrays.
    /// </summary>
    private ReelManagerV3[] reelManager;
    private Room3400LineManager room3400Line;
    protected int fadeOutBGMTween;

    protected override void Start()
    {
      base.Start();
      playController = FindObjectOfType<PlayControllerManagerV4>();
      room3400Line = FindObjectOfType<Room3400LineManager>();
			// Quick spin always starts off, and the settings toggle is synced to match.
			IsQuickSpin = false;

			delayEnableSpinTime = 0f;

			if (settingManager != null) {
				settingManager.UpdateToggleButton (IsQuickSpin, settingManager.toggleQuickSpinObject);
			}

      // Caches each reel's ReelManagerV3 so later loops avoid a GetComponent call per symbol.
      reelManager = new ReelManagerV3[slotReelsObject.Length];
      for (int i = 0; i < reelManager.Length; i++) {
        reelManager [i] = slotReelsObject [i].GetComponent<ReelManagerV3> ();
      }
    }

    /// <summary>
    /// Subscribes while enabled; OnDisable removes the same two handlers so a disabled manager gets
    /// no big-win or reel-complete callbacks.
    /// </summary>
    private void OnEnable()
    {
      SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
      SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
    }

    private void OnDisable()
    {
      SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
      SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
    }

    /// <summary>
    /// Runs when the big-win event fires; only the hide call (isShow false) with coins won
    /// continues. After 0.1 s it highlights all wins, waits symbolAnimationTime, then plays win
    /// lines or goes straight to OnFinishPlayWinLineAnimation. The inner coroutine is kept in
    /// completeActionCO so the next spin can stop it.
    /// </summary>
    private void OnBigWinFinish(bool isShow)
    {
      if (!isShow && totalCoinsWin > 0) {
        if (currentSlotMachine is ICustomAudioV2) {
          ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
        }
				StartCoroutine (OnCompleteAction (0.1f, () => {
          ShowAllWins();
          DimNotWinningIcon();
          completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
            if (slotdata.winLineCount != 0) {
              PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
            } else {
              OnFinishPlayWinLineAnimation();
            }
          }));
        }));
      }
    }

    protected override float DelayForEnableSpinButton()
    {
      return delayEnableSpinTime;
    }

    /// <summary>
    /// Scatter coins do not count toward a big win. Example: bet 50 gives a threshold of 500; a win
    /// of 700 with sCoinWin 150 and mysterySCoinWin 100 leaves 450, so it is not a big win. The
    /// BIG_WIN debug mode forces true.
    /// </summary>
    public override bool IsBigWin(int currentMode, long currentCoinWin)
    {
      bool isItBigwin = false;

      if (testDebug_ == DEBUG.BIG_WIN) {
        isItBigwin = true;
      }
      else if (currentCoinWin - (mysterySCoinWin + sCoinWin) >= (slotdata.totalBet * (BigWinRatio()))) {
        isItBigwin = true;
      }

      return isItBigwin;
    }

    protected override IEnumerator ResultPresentation(Type spinType)
    {
      // Special events are checked and jackpot symbols raised before any branch, so they happen
      // for losing spins as well.
      SpecialEventChecking(spinType);
      HighLightJackpotSymbol();

      // The jackpot path needs a subscriber to OnTriggerJackpotEventRoom3400, a jackpot type other
      // than -1 and a positive amount; otherwise the spin is treated as an ordinary win or loss.
      if (OnTriggerJackpotEventRoom3400 != null && jackpotType != -1 && slotdata.jackpotAmount > 0) {
        SlotMachineEvent.DoJackpotEvent(true);
        DoJackpotTriggerEvent();
      }
      else if (totalCoinsWin > 0) 
      {
        // Adds this spin's scatter coins before IsBigWin runs; IsBigWin then subtracts them from
        // the spin's total.
        totalSCoinWin += mysterySCoinWin + sCoinWin;
        bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

        if (isItBigWin) {
          inBigWin = true;
          audioMixerManager.PlaySfx(alertSfx);

          // The alert sound plays and the coroutine pauses one second before the wait for five of
          // a kind and the highlights.
          yield return new WaitForSeconds(1f);//add little delay before bigwin
        }else if (slotdata.totalWinOfAKind == 5) {
          // With five of a kind the coin count-up starts 2.5 s later, or 3 s once
          // AddConditionalDelayTime adds its 0.5 s.
          StartCoroutine(UpdateCoinLoop(AddConditionalDelayTime(2.5f))); // in case total of 5 jackpot height time for update coin win
        }else {
          StartCoroutine(UpdateCoinLoop(AddConditionalDelayTime(0f)));
        }

        // CheckFiveOfAKind returns how long its effect lasts; a positive time is waited out plus
        // 0.5 s so the highlights come after it.
        float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
        if (currentSlotMachine is ICustomAudioV2) {
          ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
        }

        if (waitTime > 0) {
          yield return new WaitForSeconds(waitTime + 0.5f);
        }

        if (currentSlotMachine is ICustomAudioV2 && !inBigWin) {
          ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
        }

        ShowAllWins();
        DimNotWinningIcon();

        // The big-win popup starts only after the winning symbols are highlighted. Its close is
        // handled by OnBigWinFinish.
        if (isItBigWin) {
          Debug.Log ("BIG WIN");
          slotdata.totalWin = totalCoinsWin;
          SlotMachineEvent.DoBigWinEvent (true);
          currentSlotMachine.ShowBigWin ();// show big win after highlighting an winning symbol
        }

        // Manual spins wait symbolAnimationTime so the symbol animation finishes before win lines;
        // auto spins and free spins skip the wait. Only a manual spin in normal mode with no free
        // spins left brings the spin button back here.
        if (spinType == Type.Spin && !IsAutoSpinAvailable()) {
          if (currentMode == 0 && slotdata.freeSpinTotalCount == 0) {
            SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
          }

          yield return new WaitForSeconds (symbolAnimationTime); //wait for symbol to stop animation to show winline

          if (!isItBigWin && slotdata.winLineCount > 0) {
            PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
          } else {
            OnFinishPlayWinLineAnimation ();
          }
        } else if (!isItBigWin && slotdata.winLineCount > 0) {
          PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
        } else {
          OnFinishPlayWinLineAnimation ();
        }
      } 
      else 
      {
        // A spin with no coin win goes straight to the scatter and finish chain.
        OnFinishPlayWinLineAnimation ();
      }

    }

    /// <summary>
    /// A null callback returns without doing anything, so nothing later in the chain runs.
    /// </summary>
    protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
    {
      if (callbackFunction == null) {
        return;
      }

      // In free-spin mode the spin button is re-enabled and the win lines play with the flag set
      // to true.
      if (enterFreeSpinMode) {
        EnableFreeSpinButton();
        reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
      } else {
        // Outside free-spin mode, the first free spin, the last free spin of a set and auto spin
        // all skip the win line display and call the callback at once.
        if (slotdata.freeSpinCurrentCount == 1) {
          callbackFunction ();
          return;
        }

        if (slotdata.freeSpinTotalCount > 0 && slotdata.freeSpinCurrentCount == slotdata.freeSpinTotalCount) {
          callbackFunction ();
          return;
        }

        if(IsAutoSpinAvailable()) {
          callbackFunction ();
          return;
        }
        reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
      }
    }

    /// <summary>
    /// One second in, every symbol whose icon id, written in decimal, starts with "5" (for example
    /// 5 or 52) is moved forward, scaled to 1.2 and animated. After 2.5 s it is scaled back and its
    /// animation stops. The event fires at 5.5 s, after the 1 + 0.5 + 2.5 + 0.5 = 4.5 s of this
    /// tween chain. OnFinishPlayWinLineAnimation is passed as its completion callback.
    /// </summary>
    protected override void DoJackpotTriggerEvent()
    {
			LeanTween.delayedCall (1f, () => 
      {
				DimNotWinningIcon ();
				for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) {
          for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) {

						ReelManager currentReelManager = slotReelsObject [eachReel].GetComponent<ReelManager> ();
						SlotIconManager currentSlotIcon = currentReelManager.GetSlotIconManagerOnRow(eachReelRow);
						int firstDigit = currentSlotIcon.Icon;

						bool isJackpot = firstDigit.ToString().StartsWith("5");
						if (isJackpot) {
							
							// Checks for null only after Icon has already been read from
							// currentSlotIcon.
							if (currentSlotIcon != null) {
								currentSlotIcon.transform.localPosition = new Vector3 (currentSlotIcon.transform.localPosition.x, currentSlotIcon.transform.localPosition.y, -0.8f);
							}

							audioMixerManager.PlaySfx (audioMixerManager.clip.jackpotIconSfx);
							LeanTween.scale (currentSlotIcon.gameObject, new Vector3 (1.2f, 1.2f, 1f), 0.5f).setEase (LeanTweenType.easeOutElastic).setOnComplete (() => 
							{
								if (currentSlotIcon != null) {
									((Slot3400SymbolManager)currentSlotIcon).AnimateIcon ();
								}

								LeanTween.delayedCall (2.5f, () => {
										if (currentSlotIcon != null) {
											LeanTween.scale (currentSlotIcon.gameObject, new Vector3 (1f, 1f, 1f), 0.5f).setEase (LeanTweenType.easeOutElastic).setOnComplete (() => {
												((Slot3400SymbolManager)currentSlotIcon).StopAnimateIcon ();
											});
										}
								});
							});
						}
					}
				}
        });

			LeanTween.delayedCall (5.5f, () => {
        OnTriggerJackpotEventRoom3400(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
			});
		} 

    /// <summary>
    /// Clears drawn lines, hides each symbol's "symbol_frame" child and stops its animation. It
    /// runs before each spin, at free-spin entry and exit, and before scatter or mystery effects,
    /// so those start from idle symbols.
    /// </summary>
    private void StopIconAnimate()
    {
      ((Room3400LineManager)reelsLineManager).ClearLine();

      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) {
          ReelManager currentReelManager = slotReelsObject [eachReel].GetComponent<ReelManager> ();
          SlotIconManager currentSlotIcon = currentReelManager.GetSlotIconManagerOnRow(eachReelRow);

          Transform frame = currentSlotIcon.transform.Find("symbol_frame");
          if (frame != null) {
            frame.gameObject.SetActive(false);
          }

          currentSlotIcon.StopAnimateIcon();
        }
      }
    }

    /// <summary>
    /// Keeps the settings toggle and the play controller's buttons in step whenever quick spin
    /// changes, for example when GetWaitTimeIfQuickSpin forces it on.
    /// </summary>
    protected override void UpdateQuickSpinState()
    {
			if (settingManager != null) {
				settingManager.UpdateToggleButton (IsQuickSpin, settingManager.toggleQuickSpinObject);
			}

			if (playController != null) {
				playController.NormalStateButton ();
			}
    }

    public override int BigWinRatio()
    {
      return room3400BigWinRatio;
    }

    /// <summary>
    /// Returns while a big win is showing. In free-spin mode, a mystery scatter win runs
    /// DoMysteryScatter, which plays the plain scatter first when sCoinWin is also set. Otherwise a
    /// plain scatter win runs DoScatterTriggerEvent. Each path ends in the base implementation,
    /// which is called directly when there is no scatter win.
    /// </summary>
    protected override void OnFinishPlayWinLineAnimation()
    {
      if (inBigWin) {
        return;
      }

			if (mysterySCoinWin > 0 && sCoinWin > 0 && enterFreeSpinMode) {
				mysteryScatterCO = StartCoroutine (DoMysteryScatter (base.OnFinishPlayWinLineAnimation));

			} else if (mysterySCoinWin > 0 && enterFreeSpinMode) {
					mysteryScatterCO = StartCoroutine (DoMysteryScatter (base.OnFinishPlayWinLineAnimation));
				} else if (sCoinWin > 0) {
					DoScatterTriggerEvent (base.OnFinishPlayWinLineAnimation);
				} else {
						base.OnFinishPlayWinLineAnimation ();
				}
    }

    /// <summary>
    /// Adds 0.5 s for five or more of a kind that is not a big win; a base of 2.5 becomes 3.0.
    /// </summary>
    private float AddConditionalDelayTime(float delay)
    {
      if (slotdata.totalWinOfAKind >= 5 && !IsBigWin (currentMode, totalCoinsWin)) {
        delay += 0.5f;
      }

      return delay;
    }

    /// <summary>
    /// Stops the reel-stop and icon coroutines, resets the first reel and the climax effect, then
    /// returns 0 or maxTimeInstantStop. Random.Range with int bounds excludes the upper bound, so
    /// each value has an even chance.
    /// </summary>
    protected override float InstantReelStopTime()
    {
      if (stopReelCo != null) {
        StopCoroutine(stopReelCo);
      }

      if (coProcessSlotSelectedIcon != null) {
        StopCoroutine(coProcessSlotSelectedIcon);
      }

      slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

      if (currentSlotMachine is ICustomEffect) {
        ((ICustomEffect) currentSlotMachine).ResetCustomReelClimax();
      }

      return Random.Range(0, 2) == 0 ? 0 : maxTimeInstantStop;
    }

		public override void ResetDisplay ()
		{
			StartCoroutine (CleanPlayControllerCoin ());
		}

		protected override void CleanFreeSpinCoinWin ()
		{
			StartCoroutine (CleanFreeSpinPlayControllerCoin ());
		}

    /// <summary>
    /// Clears the free-spin totals and type, restores the normal win BGM and removes mystery frames
    /// and icon animation, all before the base exits the mode.
    /// </summary>
    public override void ExitFreeSpinMode()
    {
      totalCoinsWin = 0;
      freeSpinType = 0;
      totalSCoinWin = 0;
      SM_PlayControllerManager.Instance.ResetCoinTxtSize();
      SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
      ((Room3400AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
      DisableMysteryScatter();
      StopIconAnimate();

			base.ExitFreeSpinMode ();
    }

    /// <summary>
    /// Switches to the free-spin win BGM before the base enters the mode.
    /// </summary>
    public override void EnterFreeSpinMode()
    {
      ((Room3400AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
      base.EnterFreeSpinMode();
    }

    /// <summary>
    /// Plain methods that return the base coroutines, so the overriding iterators below reach the
    /// base implementations through a helper instead of using base inside the iterator.
    /// </summary>
    IEnumerator BaseGetSpinInfo(Type spinType, float delay) {   
      return base.GetSpinInfo (spinType, delay);
    }

    IEnumerator BaseGetFreeSpinInfo(Type spinType) {
      return base.GetFreeSpinInfo (spinType);
    }

    /// <summary>
    /// Order matters here: wait for the quick-spin delay, run StopReelAnimation to its end, then
    /// start OnReelStopped. stopReelCo and onReelStoppedCo are stored so PrepareInstantStop can
    /// stop either one.
    /// </summary>
    protected override IEnumerator PreparingReelStop(Type spinType)
    {
      Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

      float waitTime = GetWaitTimeIfQuickSpin ();
      yield return new WaitForSeconds(waitTime);
      stopReelCo = StopReelAnimation();
      yield return StartCoroutine(stopReelCo); // wait animation reel finish
      onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
    }

    /// <summary>
    /// Stops the reel-stop, reel-stopped and icon coroutines so none of them runs on while the base
    /// stops the reels at once.
    /// </summary>
    public override void PrepareInstantStop(Type spinType) 
		{
			if (stopReelCo != null) {
				StopCoroutine(stopReelCo);
			}

      if (onReelStoppedCo != null) {
        StopCoroutine(onReelStoppedCo);
      }

			if (coProcessSlotSelectedIcon != null) {
				StopCoroutine (coProcessSlotSelectedIcon);
			}

			base.PrepareInstantStop(spinType);
		}

		protected override IEnumerator StopReelAnimation()
    {
      // Quick spin is read once, so toggling it mid-stop does not change this spin's timing.
      bool isQuickSpin = IsQuickSpin;
      int climaxReelSequenceIndex = 0;

      float waitTime; // for continue after wait time that's depend on the layer or row of the reel

      totalBonusIcon = 0; //total bonus sticky wild
      totalJackpotIcon = 0;
      totalFreeSpinIcon = 0; // for checking symbol as suspense
      bool canDoClimax = false; //for checking and doing climax
      bool isLastReel = false;//for checking and doing stop animation sound
      float passedReelClimaxDelay = 0;//delay storage
      for (int col = 0; col < currentSlotMachine.Cols(); col++) 
      {

        // A locked reel is skipped without waiting, but it still fires the stop event. It also
        // updates canDoClimax for the next column, and as the last column it clears inSpinning.
        if (slotReelsObject [col].GetComponent<ReelManager> ().isReelLocked) {
          if (col == currentSlotMachine.LastCol ()) {
            inSpinning = false;
          }
          FireFirstReelStopEvent(col);
          if (col != currentSlotMachine.LastCol ()) {
            // canDoClimax is assigned inside the log argument, and the argument is evaluated every
            // time this line runs.
            Debug.Log ("canDoReelClimaxEffect: " + (canDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, col)));
          }
          continue;
        }

        // Gap before this column stops: 0.3 s normally, or 0.3 − 0.15 = 0.15 s in quick spin with
        // the default fields.
        waitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
        // Counts the symbols this reel will land on, so the climax check after it can see them.
        SumSymbolsInThisReel(slotReelsObject [col], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

        passedReelClimaxDelay = 0;

        // canDoClimax is false on the first column, so col-1 is not read there. Time spent waiting
        // for the previous reel is stored and later taken off this column's wait.
        while(canDoClimax && slotReelsObject[col-1].GetComponent<ReelManagerV3>().isSpinning) {//if can do climax, and previous reel still spining (will go more than once)
          passedReelClimaxDelay += Time.deltaTime;
          yield return new WaitForEndOfFrame();
        }

        if (!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null) {
          SoundManager.CrossOut (0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
        } else if (AudioManager.IsAvailable && canDoClimax) {
          FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
        }

        Debug.Log ("<color>Climax!:</color> can DoClimax:" + canDoClimax + " isSlotMachine implements ICustomEffect?: " + ((currentSlotMachine is ICustomEffect) ? "true" : "false"));

        if (currentSlotMachine is ICustomEffect && canDoClimax) {//do climax
          if (!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null) {
            SoundManager.CrossOut (0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
          }

          // The climax effect adds its own length to the wait, and the sequence index wraps at the
          // number of climax sequences. Example: with 3 sequences the index goes 0, 1, 2, 0.
          waitTime += PlayReelClimaxEffect(climaxReelSequenceIndex, col);  
          climaxReelSequenceIndex = (++climaxReelSequenceIndex) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
        }

        yield return new WaitForSeconds(waitTime - passedReelClimaxDelay); //wait time reel to reel

        isLastReel = false;

        if (col == currentSlotMachine.LastCol ()) {
          if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null) {
						// On the last column the spinning sound fades over 0.1 s in quick spin, or
						// over 30% of the clip's length otherwise.
						float decayTime = isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f;
						SoundManager.CrossOut (decayTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
          }

          isLastReel = true; //for making sure to stop reel spinning animation sound only the last reel is stop
        }

        StopReelSpinning(col, isLastReel); //tell whole reel to stop spinning and player can press spin again  
        OnThisReelStop(slotReelsObject[col], col);//manage delay for player can press spin button

        FireFirstReelStopEvent(col);
        if (col != currentSlotMachine.LastCol ()) {
          // The climax decision for the next column uses the counts from every column so far,
          // including this one.
          Debug.Log ("canDoReelClimaxEffect: " + (canDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, col)));
        }
      }

      // Waits out any climax catch-up time still stored from the last reel before the top bar
      // buttons come back.
      yield return new WaitForSeconds(passedReelClimaxDelay);

      SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

      if (currentSlotMachine is ICustomEffect) {
        ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
      }

      if (!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null) {
        SoundManager.CrossOut (0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
      } else if (AudioManager.IsAvailable && canDoClimax) {
        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
      }
    }

		protected override float GetWaitTimeIfQuickSpin()
		{
      // && binds tighter than ||, so this is (GameId ≥ 400 and auto spin) or mode 1. Either case
      // forces quick spin on and returns 0.2 s. int.Parse throws if GameId is not numeric.
      if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == 1) {
        IsQuickSpin = true;
        UpdateQuickSpinState();
        return 0.2f;
      }
      return getQuickSpinWaitTime;
		}
    protected override float ReelWaitTime()
    {
      return reelWaitTime;
    }

		protected override float DeductQuickSpinReelWaitTime()
		{
			return deductReelWaitTime;
		}

    /// <summary>
    /// Disables spin controls, clears win totals and the free-spin coin display, and stops sounds
    /// before presenting the result.
    /// </summary>
    protected override IEnumerator OnReelStopped(Type spinType) 
    {
      if (spinType == Type.Spin) {
        SM_PlayControllerManager.DisableSpinButton();
      }

      if (remainingFreeSpin >= 0) {
        SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
      }

      ResetTotalWin();

      SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();


      audioMixerManager.StopAudioSourceSFX();

      // inSpinning is cleared here only for a manual spin in normal mode with no jackpot; in every
      // other case the loop below waits until something else clears it.
      if (jackpotType == -1 && currentMode == (int)Mode.NORMAL && !IsAutoSpinAvailable()) {
        inSpinning = false;
      }

      if (IsAutoSpinAvailable()) {
        SM_PlayControllerManager.DisableSpinButton();
      }

			// Yielding true waits one frame per check.
			while (inSpinning) {
        yield return true;
      }      

			DispatchUpdateDisplayEvent ();

      // The handle is stored so the next GetSpinInfo or GetFreeSpinInfo can stop an unfinished
      // presentation.
      coResultPresentation = StartCoroutine (ResultPresentation (spinType)); //do observe and checking symbols payout
    }

    /// <summary>
    /// Tears down everything left from the last result: icon animation, win-line sound, completion,
    /// scatter tween, mystery and line-loop coroutines, coin BGM, win-line coroutine and result
    /// presentation. Only then does it run the base spin request.
    /// </summary>
    protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0)
    {
      StopIconAnimate();
      audioMixerManager.StopWinLineSFX();

      if (completeActionCO != null) {
        StopCoroutine(completeActionCO);
      }

      if (scatterTween != 0) {
        LeanTween.cancel(scatterTween);
      }

      if (mysteryScatterCO != null) {
        StopCoroutine(mysteryScatterCO);
      }

      if (loopAllLineCO != null) {
        StopCoroutine(loopAllLineCO);
      }

      ((SlotRoom3400MoonBear)currentSlotMachine).CancelCoinBgm();
      reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null) {
				StopCoroutine (coResultPresentation);
			}

      yield return StartCoroutine(BaseGetSpinInfo(spinType, delay));
    }

    /// <summary>
    /// Does the same teardown as GetSpinInfo, then also hides the free-spin button and removes
    /// mystery frames before the base free-spin request.
    /// </summary>
    public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
    {
		audioMixerManager.StopWinLineSFX();
      StopIconAnimate();
      if (completeActionCO != null) {
        StopCoroutine(completeActionCO);
      }

      if (scatterTween != 0) {
        LeanTween.cancel(scatterTween);
      }

      if (mysteryScatterCO != null) {
        StopCoroutine(mysteryScatterCO);
      }

      if (loopAllLineCO != null) {
        StopCoroutine(loopAllLineCO);
      }

      ((SlotRoom3400MoonBear)currentSlotMachine).CancelCoinBgm();
      SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
      reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null) {
				StopCoroutine (coResultPresentation);
			}

      DisableMysteryScatter();

      yield return StartCoroutine(BaseGetFreeSpinInfo(spinType));
    }

    /// <summary>
    /// Scatter wins and free-spin type are parsed first, then the base handles the rest of the same
    /// JSON.
    /// </summary>
    public override void ProcessServerSpinData(string rawJsonData)
    {
      ProcessWinningScatterData(rawJsonData);
      ProcessFreeSpinData(rawJsonData);
      base.ProcessServerSpinData(rawJsonData);
    }

    public override void ProcessServerFreeSpinData(string jsonData)
    {
      ProcessWinningScatterData(jsonData);
      ProcessFreeSpinData(jsonData);

      base.ProcessServerFreeSpinData(jsonData);
    }

    /// <summary>
    /// Each "WinningScatter" entry goes to the plain scatter fields when its symbol is 21, or to
    /// the mystery fields otherwise. A later entry of the same kind overwrites the fields, but both
    /// coin amounts are appended to coinsWin. winningLineList is cleared here, before the base
    /// parses the same data.
    /// </summary>
    private void ProcessWinningScatterData(string rawJsonData)
    {
      JSONNode data = JSON.Parse(rawJsonData);
      JSONArray scatterData = data["WinningScatter"].AsArray;

      winningLineList.Clear();

      foreach (JSONNode scatter in scatterData) 
      {
        if (scatter["Symbol"].AsInt != 21)
        {
          mysteryScatterSymbol = scatter ["Symbol"].AsInt;
          numberOfMysteryScatterSymbolsInLine = scatter ["NumberOfSymbol"].AsInt;
          mysterySCoinWin = scatter ["CoinsWin"].AsInt;
          coinsWin.Add(mysterySCoinWin);
        }else
        {
          scatterSymbol = scatter ["Symbol"].AsInt;
          numberOfScatterSymbolsInLine = scatter ["NumberOfSymbol"].AsInt;
          sCoinWin = scatter ["CoinsWin"].AsInt;
          coinsWin.Add(sCoinWin);
        }
      }

    }

    /// <summary>
    /// Resets freeSpinType to 0 and then reads "FreeType" from the data.
    /// </summary>
    private void ProcessFreeSpinData(string rawJsonData)
    {
      freeSpinType = 0;

      JSONNode data = JSON.Parse(rawJsonData);
      freeSpinType = data ["FreeType"].AsInt;
    }

    /// <summary>
    /// Free-spin type is restored from the last login result so SetMysteryScatterFromLastLogin can
    /// match symbols when free spins resume.
    /// </summary>
    public override void ProcessLoginLastResult(string rawJsonData)
    {
      ProcessFreeSpinData(rawJsonData);
      base.ProcessLoginLastResult(rawJsonData);
    }

    /// <summary>
    /// Clears only the current spin's scatter data; totalSCoinWin and freeSpinType are left
    /// unchanged.
    /// </summary>
    private void ResetWinningScatter()
    {
      scatterTween = 0;
      scatterSymbol = 0;
      sCoinWin = 0;
      numberOfScatterSymbolsInLine = 0;
      mysterySCoinWin = 0;
      numberOfMysteryScatterSymbolsInLine = 0;
      mysteryScatterSymbol = 0;
    }

    public override void ResetSpinStatus()
    {
      // A jackpot type of -1 is what ResultPresentation and OnReelStopped treat as no jackpot.
      jackpotType = -1;

      ResetWinningScatter();
      
      base.ResetSpinStatus();
    }
      
    /// <summary>
    /// Marks every symbol whose icon equals freeSpinType as a mystery scatter; EnterFreeSpinEffect
    /// calls it last.
    /// </summary>
    private void SetMysteryScatterFromLastLogin()
    {
      for (int reelIndex = 0; reelIndex < slotReelsObject.Length; reelIndex++) 
      {
        for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++) 
        {          
          Slot3400SymbolManager slotIcon = (Slot3400SymbolManager) reelManager[reelIndex].GetSymbol(rowIndex);

          if (reelManager[reelIndex].GetSymbol(rowIndex).Icon == freeSpinType) {
            ActiveMysteryScatter (slotIcon);
          }
        }
      }
    }

    /// <summary>
    /// Plays the plain scatter first if it paid, then dims every symbol that does not match
    /// freeSpinType, reel by reel. In a reel that holds a match, every other symbol becomes a
    /// mystery scatter, one at a time, REEL_WAIT_TIME apart, but only when the mystery count is
    /// non-zero. Example: 3 rows with 1 match gives 2 pops. It then waits 1 s and plays them all.
    /// </summary>
    private IEnumerator DoMysteryScatter(System.Action onComplete)
    {
      if (sCoinWin > 0) {
        DoScatterTriggerEvent ();
        yield return new WaitForSeconds(doMysteryDelay);
      }

      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        bool haveMystery = false;

        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {          
          Slot3400SymbolManager slotIcon = (Slot3400SymbolManager) reelManager[eachReel].GetSymbol(eachReelRow);

          if (reelManager [eachReel].GetSymbol (eachReelRow).Icon != freeSpinType) {
            slotIcon.DimIcon();
          }
        }

        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {
          if (reelManager [eachReel].GetSymbol (eachReelRow).Icon == freeSpinType) {
            haveMystery = true;
            break;
          }
        }

        if (haveMystery) {
					for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) {
            Slot3400SymbolManager slotIcon = (Slot3400SymbolManager) reelManager[eachReel].GetSymbol(eachReelRow);

            if (reelManager [eachReel].GetSymbol (eachReelRow).Icon != freeSpinType && numberOfMysteryScatterSymbolsInLine != 0) {
              ActiveMysteryScatter (slotIcon);
              ((Room3400AudioManager)audioMixerManager).PlayMysteryScatterPopSfx();
              yield return new WaitForSeconds(REEL_WAIT_TIME);
            }
          }
        }

      }

      yield return new WaitForSeconds(1f);

      PlayMysteryScatter (onComplete);
    }

    /// <summary>
    /// Plays the mystery animation on every symbol, then loops all win lines; onComplete runs when
    /// the loop ends, and loopAllLineCO lets the next spin stop it.
    /// </summary>
    private void PlayMysteryScatter(System.Action onComplete)
    {
      StopIconAnimate();

      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {          
          Slot3400SymbolManager slotIcon = (Slot3400SymbolManager) reelManager[eachReel].GetSymbol(eachReelRow);

          slotIcon.PlayMysterySymbol(freeSpinType);
        }

      }

      reelsLineManager.CancelWinLineCoroutine();
			loopAllLineCO = StartCoroutine(room3400Line.LoopAllWinLine(onComplete, true));
    }

    public void ActiveMysteryScatter(Slot3400SymbolManager slotIcon)
    {
      slotIcon.ActivateMysteryFrame(true);
      slotIcon.SetMysterySymbol (freeSpinType);
    }

    private void DisableMysteryScatter()
    {
      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {          
          Slot3400SymbolManager slotIcon = (Slot3400SymbolManager) reelManager[eachReel].GetSymbol(eachReelRow);

          slotIcon.DisableMysterySymbol ();
        }
      }
    }

    /// <summary>
    /// Brings each symbol 21 forward, sets its sprite to full opacity and plays "21-Animate". The
    /// callback runs 2 s later through a tween bound to this object, and its id is kept in
    /// scatterTween.
    /// </summary>
    private void DoScatterTriggerEvent(System.Action onCompleteAction = null)
    {
      StopIconAnimate();

      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {          
          SlotIconManager slotIcon = (Slot3400SymbolManager) reelManager[eachReel].GetSymbol(eachReelRow);

          int firstDigit = slotIcon.Icon;

          if (firstDigit == 21) {
            slotIcon.transform.localPosition = new Vector3 (slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
            slotIcon.transform.Find ("symbol").GetComponent<tk2dSprite> ().color = new Color(1,1,1,1);
            slotIcon.GetSpriteAnimator ().Play ("21-Animate");
          }
        }
      }

			scatterTween = LeanTween.delayedCall (gameObject, 2f, onCompleteAction).id;
    }

    /// <summary>
    /// Moves icon 5 to z −0.7, in front of the −0.6 depth DimNotWinningIcon uses for winning
    /// symbols.
    /// </summary>
    private void HighLightJackpotSymbol()
    {
      float z = -0.6f;

      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {
          ReelManager currentReelManager = slotReelsObject [eachReel].GetComponent<ReelManager> ();
          SlotIconManager currentSlotIcon = currentReelManager.GetSlotIconManagerOnRow(eachReelRow);
          if (currentSlotIcon.Icon == 5) {
            z = -0.7f;
            currentSlotIcon.transform.localPosition = new Vector3 (currentSlotIcon.transform.localPosition.x, currentSlotIcon.transform.localPosition.y, z);
          }
        }
      }
    }

    /// <summary>
    /// Returns while a big win is showing. Otherwise each symbol sets its own highlight, and
    /// winning ones are moved to z −0.6.
    /// </summary>
    protected override void DimNotWinningIcon()
    {
      if (inBigWin) {
        return;
      }

      float z = -0.6f;

      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {
          ReelManager currentReelManager = slotReelsObject [eachReel].GetComponent<ReelManager> ();
					Slot3400SymbolManager currentSlotIcon = (Slot3400SymbolManager) currentReelManager.GetSlotIconManagerOnRow(eachReelRow);

          currentSlotIcon.HighLightWinAndSpecialSymbol();

					if (currentSlotIcon.isWinningSymbol) {
						currentSlotIcon.transform.localPosition = new Vector3(currentSlotIcon.transform.localPosition.x, currentSlotIcon.transform.localPosition.y, z);
					}
				}
      }
    }

    /// <summary>
    /// Stops and resets each symbol's sprite animation, reapplies highlighting and moves symbol 21
    /// to z −0.8.
    /// </summary>
    private void HighLightFreeSpinSymbol()
    {
      for (int eachReel = 0; eachReel < slotReelsObject.Length; eachReel++) 
      {
        for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
        {
          ReelManager currentReelManager = slotReelsObject [eachReel].GetComponent<ReelManager> ();
          SlotIconManager currentSlotIcon = currentReelManager.GetSlotIconManagerOnRow(eachReelRow);

          currentSlotIcon.GetSpriteAnimator().StopAndResetFrame();

          currentSlotIcon.HighLightWinAndSpecialSymbol();

          if (currentSlotIcon.Icon == 21) {
            currentSlotIcon.transform.localPosition = new Vector3 (currentSlotIcon.transform.localPosition.x, currentSlotIcon.transform.localPosition.y, -0.8f);
          }
        }
      }
    }

    /// <summary>
    /// Converts the zero-based column to a one-based reel number. Climax is allowed if the jackpot
    /// count passes the check for pattern R5_123 or the free-spin count passes it for pattern
    /// R5_12345, each with a threshold of 3.
    /// </summary>
    protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
    {
      if (CommonFunction.CheckCanDoClimax(currentReelIndex+1, totalJackpotIcon,3, ReelPattern.R5_123)) {
        return true;
      } else if (CommonFunction.CheckCanDoClimax (currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Reads the queued result, meaning the icons this reel will land on, so counts are known
    /// before it visibly stops. Here 21 counts as free spin, 5 as jackpot and 3 as bonus.
    /// </summary>
    protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
    {
      for (int eachReelRow = 0; eachReelRow < currentSlotMachine.Rows(); eachReelRow++) 
      {
        switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(eachReelRow)) {
          case 21:
            freespinIconCount++;
            break;
          case 5:
            jackpotIcon++;
            break;
          case 3:
            bonusIconCount++;
            break;
        }
      }
    }

    /// <summary>
    /// Empty override, so the base bonus icon animation never runs in this room.
    /// </summary>
    protected override void DoBonusIconAnimation()
    {
    }

    /// <summary>
    /// Input is disabled and the play controller hidden, auto spin stopped and the mode flag set.
    /// Only then does the free-spin popup open and mystery frames get restored for a resumed
    /// session.
    /// </summary>
    protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
    {
      isFreeSpinFromLogin = callFromLogin;

      StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
      SlotMachineEvent.DoInputDisabled(true);

      if(currentSlotMachine is SlotMachineFrozen)
      {
        currentAudioCore.RestoreBGMStateAccordingly(true);
      }

      StopIconAnimate();
      yield return new WaitForSeconds(0.5f);
      PlayFreeSpinWinSFX();

      GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);

      yield return new WaitForSeconds(FreeSpinTimeDelay());

      SM_PlayControllerManager.Show(false);
      AutoSpinStopFunction();

      enterFreeSpinMode = true;

      SlotMachineEvent.DoShowEnterFeaturePopUp(1);
			StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

      SetMysteryScatterFromLastLogin();

      Debug.Log ("freespin is active!");
    }

		/// <summary>
		/// Counts reels before index that contain 5 or 2, then adds the reel that just stopped.
		/// Example: reels 0 and 1 contain 5 and reel 2 does too, giving 3 for the check. A jackpot
		/// symbol on this reel takes precedence over a free-spin symbol.
		/// </summary>
		public void ReelSpinCompleteAction(int index) {
			int totalJackpotIcon = 0;
			int totalFreeSpinIcon = 0;

			for (int i = 0; i < index; i++) {
				if (reelManager[i].IsReelContains(5))
					totalJackpotIcon++;

				if (reelManager[i].IsReelContains(2))
					totalFreeSpinIcon++;
			}

			if (reelManager[index].IsReelContains(5)) { // if have jackpot symbol at a reel
				totalJackpotIcon++;

				if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpotIcon, 3, ReelPattern.R5_123)) { // if it is the last reel, do animate it and play sfx
					reelManager[index].ZoomSymbolOfType(5);
				}
			}
			else if (reelManager[index].IsReelContains(2)) { // if have freespin symbol at a reel
				totalFreeSpinIcon++;

				if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreeSpinIcon, 3, ReelPattern.R5_12345)) { // if it is the last reel, do animate it and play sfx
          reelManager[index].ZoomSymbolOfType(2);
				}
			}
		}

    /// <summary>
    /// The free-spin button appears only in mode 1, with free spins remaining and no extra free
    /// spins just added.
    /// </summary>
    protected override void EnableFreeSpinButton()
    {
      if (slotdata.freeSpinTotalCount > 0 && currentMode == 1 && addFreeSpins == 0) {
        SM_FreeSpinControllerManager.Instance.ShowSpinButton (true);
      }
    }

    public int FreeSpinType()
    {
      return freeSpinType;
    }

    public int ScatterCoinWin()
    {
      return sCoinWin;
    }

    public int MysteriousScatterCoinWin()
    {
      return mysterySCoinWin;
    }

    /// <summary>
    /// Returns the NumberOfSymbol value from the last parsed mystery scatter entry.
    /// </summary>
    public int MysteryScatterKind()
    {
      return numberOfMysteryScatterSymbolsInLine;
    }

    public int TotalScatterBonusWin()
    {
      return totalSCoinWin;
    }

    /// <summary>
    /// The extra free spin banner shows for delayHideExtraFreeSpin seconds before the next free
    /// spin is prepared; the delay is tied to the banner object.
    /// </summary>
    protected override void ShowExtraFreeSpin()
    {
      extraFreeSpin.SetActive (true);

			LeanTween.delayedCall (extraFreeSpin, delayHideExtraFreeSpin, () => 
				{
	      	extraFreeSpin.SetActive (false);
				  PrepareNextFreeSpin ();
				});
    }

    /// <summary>
    /// With a plain scatter win the delay grows with the mystery count: 2 gives 3 s, 3 gives 4 s, 4
    /// gives 5 s, and any other count, 0 included, gives 6 s. Without one, the machine's
    /// resultWaitWin option is used.
    /// </summary>
    protected override float NextFreeSpinWinDelay()
    {
      if (sCoinWin > 0) {
        if (MysteryScatterKind () == 2) {
          return 3f;
        } else if (MysteryScatterKind () == 3) {
          return 4f;
        } else if (MysteryScatterKind () == 4) {
          return 5f;
        } else {
          return 6f;
        }
      }
      return currentSlotMachine.customOption.resultWaitWin;
    }
  }
}
