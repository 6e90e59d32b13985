/*
 * Runs the result stage of a spin for this room, from reel stop to win presentation.
 * PreparingReelStop or InstantStopReelsSpin stops the reels and then starts OnReelStopped.
 * OnReelStopped waits for inSpinning to clear and then starts ResultPresentation.
 * ResultPresentation goes one of three ways: it hands off to a jackpot sequence, animates the
 * wins, or finishes at once. Scatter counts parsed from the server reply in ProcessServerSpinData
 * decide whether scatter icons animate, and ResetSpinStatus clears them. The coroutine handles
 * stopReelCo and coResultPresentation are kept so later calls can cancel a running stop or
 * presentation.
 */
using System;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
	public class Room1500SpinManager : ReelSpinManagerV2 
	{
		/// <summary>
		/// Raised three seconds into DoJackpotTriggerEvent with the jackpot type, the amount and
		/// OnFinishPlayWinLineAnimation as a callback, so the listener finishes the spin.
		/// </summary>
		public static event JackpotTriggerAction OnTriggerJackpotEventRoom1500;
		protected int scatterSymbol;
		/// <summary>
		/// Taken from the last entry of the server's WinningScatter array; ResultPresentation
		/// animates scatter icons only when this is 2 or more.
		/// </summary>
		protected int numberOfScatterSymbolsInLine;
		protected int sCoinWin;
		/// <summary>
		/// Set by PreparingReelStop so that InstantStopReelsSpin can stop a reel stop animation
		/// that is still running.
		/// </summary>
		protected IEnumerator stopReelCo;

		/// <summary>
		/// Returned by BigWinRatio for this room.
		/// </summary>
		private int bigWinRatioRoom1500 = 10;

		protected override IEnumerator ResultPresentation(Type spinType)
		{
		
			SpecialEventChecking(spinType);

			// The jackpot branch needs a subscriber, a jackpot type other than the reset value -1,
			// and a positive amount; otherwise any coin win falls through to the normal path.
			if (OnTriggerJackpotEventRoom1500 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				SlotMachineEvent.DoJackpotEvent(true);
				DoJackpotTriggerEvent();
			}
			else if (totalCoinsWin > 0)
			{
				// This is a wait in seconds, 0 when there is no five-of-a-kind. The count-up or
				// big win starts only after it passes.
				float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
				ShowAllWins();

				DimNotWinningIcon();

				// show Winline
				float winlinePlayTime = 0;
				// Computed before the wait so the big-win decision uses the total as it stands
				// when presentation begins.
				bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
				if(currentSlotMachine is ValbeTia.SlotMachine.Sound.ICustomAudio){
					((Sound.ICustomAudio)currentSlotMachine).WinLineSfx(out winlinePlayTime);
				}

				// if got 2 or more scatter symbols then do scatter trigger
				if(numberOfScatterSymbolsInLine >= 2)
				{
					DoScatterTriggerEvent();
				}

				// delay play big win or coins count up
				yield return new UnityEngine.WaitForSeconds(waitTime);

				if (isItBigWin)
				{
					UnityEngine.Debug.Log("BIG WIN");
					slotdata.totalWin = totalCoinsWin;
					inBigWin = true;
					SlotMachineEvent.DoBigWinEvent(true);

					currentSlotMachine.ShowBigWin();
				}
				else
				{
					// A five-of-a-kind result starts the count-up loop with argument 1 instead of
					// 0.
					if(slotdata.totalWinOfAKind == 5)
					{
						StartCoroutine(UpdateCoinLoop(1));
					}
					else
					{
						StartCoroutine(UpdateCoinLoop(0));
					}
				}

				// Only a manual spin with no respins left and no auto spin goes on to cycle win
				// lines; free or auto spins finish straight away so the next spin can follow.
				if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					// The spin button comes back only in mode 0 with no free spins left.
					if(currentMode == 0 && slotdata.freeSpinTotalCount == 0){
						SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					}

					if(slotdata.winLineCount != 0)
					{
						// The 3 second pause lets the all-wins display play before icon animations
						// stop and single win lines begin.
						yield return new UnityEngine.WaitForSeconds(3f);
						StopIconAnimate();
						PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
					}
					else
					{
						OnFinishPlayWinLineAnimation();
					}
				}
				else
				{
					OnFinishPlayWinLineAnimation();
				}
			}
			else
			{
				OnFinishPlayWinLineAnimation();
			}
		}


		/// <summary>
		/// Each jackpot icon is an icon whose number starts with 5. About 1 s in, jackpot icons
		/// move forward to z -0.6, scale to 1.2 over 0.5 s and then play their animation. Each
		/// returns to scale 1 about 2.5 s later, which is about 4 s after the call. Every other
		/// icon is tinted half grey. The enter-jackpot sound plays at about 4 s. The event is
		/// raised at 3 s on its own timer, so it overlaps the icon animation instead of waiting for
		/// it.
		/// </summary>
		protected override void DoJackpotTriggerEvent()
		{
			
			{
				LeanTween.delayedCall(1f, () => {
                                        LeanTween.delayedCall(3f, () => {
                                                audioMixerManager.EnvironmentSfx(audioMixerManager.clip.enterJackpotSfx, false);
                                        });	
					for(int i=0; i<slotReelsObject.Length; i++)
					{
						for(int j=0; j<currentSlotMachine.Rows(); j++)
						{
							ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
							SlotIconManager iconSlot = rm.GetSlotIconManagerOnRow(j);
							var icon = iconSlot.Icon;

							bool isJackpot = icon.ToString().StartsWith("5");

							if(isJackpot)
							{
								if(iconSlot != null)
									iconSlot.transform.localPosition = new UnityEngine.Vector3(iconSlot.transform.localPosition.x, iconSlot.transform.localPosition.y, -0.6f);
								LeanTween.scale(iconSlot.gameObject, new UnityEngine.Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=>{
									if(iconSlot != null)
									{
										iconSlot.GetSpriteAnimator().Play("5-Animate");
										audioMixerManager.JackpotSymbolAnimationSfx(audioMixerManager.clip.jackpotIconSfx);
									}
									LeanTween.delayedCall(2.5f, () => {
										if(iconSlot != null)
											LeanTween.scale(iconSlot.gameObject, new UnityEngine.Vector3(1f, 1f, 1f), 0.5f);	
									});
								});
							}
							else
							{
								iconSlot.transform.Find("symbol").GetComponent<tk2dSprite>().color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1f);
							}
						}
					}
				});

			}

			LeanTween.delayedCall(3f, () => {


				UnityEngine.Debug.Log("in jackpot room 1500!!!!");

				OnTriggerJackpotEventRoom1500(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
			});
		}


		/// <summary>
		/// Brings every icon whose number starts with 4 in front at z -1, plays its animation and
		/// sound once per icon, and sets it back to full white so the earlier dimming does not hide
		/// it.
		/// </summary>
		private void DoScatterTriggerEvent()
		{
			for(int i=0; i<slotReelsObject.Length; i++)
			{
				for(int j=0; j<currentSlotMachine.Rows(); j++)
				{
					ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager iconSlot = rm.GetSlotIconManagerOnRow(j);
					var icon = iconSlot.Icon;
					
					bool isScatter = icon.ToString().StartsWith("4");
					
					if(isScatter)
					{
						iconSlot.transform.localPosition = new UnityEngine.Vector3(iconSlot.transform.localPosition.x, iconSlot.transform.localPosition.y, -1f);
						iconSlot.GetSpriteAnimator().Play("4-Animate");
						audioMixerManager.ScatterSymbolAnimationSfx(audioMixerManager.clip.freeSpinSlotSfx);
						iconSlot.GetSymbolObject().GetComponent<tk2dSprite>().color = new UnityEngine.Color(1f, 1f, 1f, 1f);
					}
				}
			}
		}
		
		/// <summary>
		/// Zero means an instant stop adds no extra delay before the reels halt.
		/// </summary>
		protected override float InstantReelStopTime()
		{
			return 0f;
		}

		/// <summary>
		/// The base reset is deferred by 0.5 s, so anything that reads the display right after this
		/// call still sees the old state.
		/// </summary>
		public override void ResetDisplay()
		{
			LeanTween.delayedCall(0.5f, ()=> {
				base.ResetDisplay();
			});
		}

		/// <summary>
		/// Cancels a pending stop animation and icon selection, then halts every column at once. It
		/// fires the first-reel event before column 0 and flags the last column. It ends the same
		/// way as a normal stop, by starting OnReelStopped.
		/// </summary>
		private void InstantStopReelsSpin(Type spinType)
		{
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

			if(stopReelCo != null)
				StopCoroutine(stopReelCo);

			if(coProcessSlotSelectedIcon != null)
				StopCoroutine(coProcessSlotSelectedIcon);

			slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
			audioMixerManager.StopAudioSourceSFX();

			if(currentSlotMachine is ValbeTia.SlotMachine.Extra.ICustomEffect)
				((ValbeTia.SlotMachine.Extra.ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

			for (int i = 0; i < currentSlotMachine.Cols(); i++)
			{
				if(i == 0)
					TriggerFirstReelStopEvent();

				var islastCol = i == currentSlotMachine.LastCol();
				slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel (i, true, islastCol, true);
				OnThisReelStop(slotReelsObject[i], i);
			}

			StartCoroutine (OnReelStopped(spinType));
		}

		protected override IEnumerator PreparingReelStop(Type spinType)
		{
			UnityEngine.Debug.Log ("<color=cyan>Prepare Reel Stop!</color>");
	
			yield return new UnityEngine.WaitForSeconds (GetWaitTimeIfQuickSpin());

			if (spinType == Type.Spin) {
				SM_PlayControllerManager.DisableSpinButton();
			}

			// Disables the free spin stop button whenever remainingFreeSpin is 0 or more.
			if(remainingFreeSpin >= 0)
			{
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
			}

			stopReelCo = StopReelAnimation();
			// OnReelStopped starts only after the whole stop animation finishes, unless
			// InstantStopReelsSpin cancels it first and starts its own.
			yield return StartCoroutine(stopReelCo);

			StartCoroutine (OnReelStopped(spinType));
		}

		protected override IEnumerator OnReelStopped(Type spinType)
		{
                        // Ends any looping reel sound before results are shown.
                        audioMixerManager.baseAudio.asSfx.loop = false;

			ResetTotalWin();

			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

			// The spinning flag is cleared here only for a normal-mode spin with no jackpot and no
			// auto spin. In every other case the loop below waits, frame by frame, for other code
			// to clear it.
			if((jackpotType == -1) && (currentMode == (int)SlotMachineMode.NORMAL)  && !IsAutoSpinAvailable())
				inSpinning = false;
			
			while(inSpinning)
			{
				yield return true;
			}
			
			DispatchUpdateDisplayEvent();
	
			// The handle is kept so GetSpinInfo can stop this presentation when a new spin is
			// requested.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

		/// <summary>
		/// Cancels win line cycling and any running result presentation before the base class
		/// fetches the next spin, so old animations do not overlap the new spin.
		/// </summary>
		protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0)
		{
			reelsLineManager.CancelWinLineCoroutine();

			if(coResultPresentation != null)
				StopCoroutine(coResultPresentation);

			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		public override void ProcessServerSpinData(string rawJsonData)
		{
			// Scatter data is parsed before the base processing of the same reply.
			ProcessWinningScatterData(rawJsonData);
			base.ProcessServerSpinData(rawJsonData);
		}

		#region ProcessServerData

		private void ProcessWinningScatterData(string rawJsonData)
		{
			var result = SimpleJSON.JSON.Parse(rawJsonData);
			var winScatter = result["WinningScatter"].AsArray;
			
			// The winning line list is cleared before the base class parses the reply.
			winningLineList.Clear();

			foreach(SimpleJSON.JSONNode sc in winScatter)
			{
				// With several scatter entries, each one adds its coins to coinsWin, but these
				// fields keep only the last entry's values.
				scatterSymbol = sc["Symbol"].AsInt;
				sCoinWin = sc["CoinsWin"].AsInt;
				numberOfScatterSymbolsInLine = sc["NumberOfSymbol"].AsInt;

				coinsWin.Add(sCoinWin);
			}
		}
		#endregion

		#region Additional Override Function
		public override void ResetSpinStatus()
		{
			// -1 is the no-jackpot value that ResultPresentation and OnReelStopped test for.
			jackpotType = -1;

			ResetSymbolFramePos();
			ResetWinningScatter();

			base.ResetSpinStatus();
		}
		
		private void ResetSymbolFramePos()
		{
			for(int i=0; i<slotReelsObject.Length; i++)
			{
				for(int j=0; j<currentSlotMachine.Rows(); j++)
				{
					ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager iconSlot = rm.GetSlotIconManagerOnRow(j);

					// Puts each icon's frame back to z 0 and keeps its x and y.
					iconSlot.transform.Find("frame").transform.localPosition = new UnityEngine.Vector3(iconSlot.transform.Find("frame").transform.localPosition.x, iconSlot.transform.Find("frame").transform.localPosition.y, 0);
				}
			}
		}

		private void ResetWinningScatter()
		{
			scatterSymbol = 0;
			sCoinWin = 0;
			numberOfScatterSymbolsInLine = 0;
		}
		
		protected override void CleanFreeSpinCoinWin()
		{
			// The free spin coin total clears half a second later; OnReelStopped calls the
			// controller directly and clears it at once.
			LeanTween.delayedCall(0.5f, () => 
			       {
					SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
			});
		}

		public override void ExitFreeSpinMode()
		{
			// Clears the running win total before the base exit so free spin winnings do not carry
			// into normal play.
			totalCoinsWin = 0;
                        SM_PlayControllerManager.Instance.ResetCoinTxtSize();

			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

			base.ExitFreeSpinMode();
		}

		private void StopIconAnimate()
		{
			for(int i=0; i<slotReelsObject.Length; i++)
			{
				for(int j=0; j<currentSlotMachine.Rows(); j++)
				{
					ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager iconSlot = rm.GetSlotIconManagerOnRow(j);

					iconSlot.StopAnimateIcon();
				}
			}
		}

		protected override void DimNotWinningIcon()
		{
			for(int i=0; i<slotReelsObject.Length; i++)
			{
				for(int j=0; j<currentSlotMachine.Rows(); j++)
				{
					ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager iconSlot = rm.GetSlotIconManagerOnRow(j);

					// Each icon decides for itself whether to stay lit, based on whether it wins
					// or is a special symbol.
					iconSlot.HighLightWinAndSpecialSymbol();

				}
			}
		}

		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			// True only when the reel at index 3 stops with at least two jackpot icons counted.
			// For example, 2 jackpot icons at reel index 2 return false.
			if(totalJackpotIcon >= 2 && currentReelIndex == 3)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region for betsizes
		public override  int BigWinRatio()
		{
			return bigWinRatioRoom1500;
		}
		#endregion
	}
}
