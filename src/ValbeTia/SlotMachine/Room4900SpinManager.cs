/*
 * Runs one room's spin flow on top of ReelSpinManagerV3, driven by the shared nextRespin counter.
 * Server and login data set nextRespin before the base class processes the same data. Before the
 * reels stop, PreparingReelStop runs a random reel glow, then DetectWildReel, which starts
 * overlays and returns how long to wait. After the stop, ResultPresentation locks each reel that
 * shows icon 61 and shows its fake overlay. ResetSpinStatus unlocks those reels only once
 * nextRespin reaches zero, so they stay locked across a respin run.
 * playControllerV5.disableInstantStop is switched off and on around these animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using BriveMex;
using Object = UnityEngine.Object;

namespace ValbeTia.SlotMachine
{
	public class Room4900SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Hidden in Awake and ResetSpinStatus; shown when wins are displayed outside a big win.
		/// </summary>
		[SerializeField] private GameObject dimObject;
		public GameObject preFreeSpin;
		[SerializeField] private Vector3 rowContainWild = Vector3.zero;
		/// <summary>
		/// Indexed by reel index in loops bounded by reelManager.Length, so it needs at least as
		/// many entries as reelManager; the same holds for wildReels.
		/// </summary>
		public GameObject[] fakeWildReels;
		public Room4900RaReelManager[] wildReels;
		/// <summary>
		/// Rebuilt by each DetectWildReel call.
		/// </summary>
		[SerializeField] private List<int> reelWildList = new List<int>();
		/// <summary>
		/// Filled by DetectWildReel and cleared by ResetSpinStatus; CanDoClimaxEffectCondition
		/// reads it during the stop.
		/// </summary>
		[SerializeField] private List<int> reelHighPayList = new List<int>();
		[SerializeField] private List<int> reelGlowList = new List<int>();
		/// <summary>
		/// rand1 to rand3 hold the last rolls made by IsRandomDoorGlow.
		/// </summary>
		[SerializeField] private int rand1;
		[SerializeField] private int rand2;
		[SerializeField] private int rand3;

		private Room4900AudioManager room4900audioManager;
		private PlayControllerManagerV5 playControllerV5;

		protected override void Awake()
		{
			room4900audioManager = FindObjectOfType<Room4900AudioManager>();
			dimObject.SetActive(false);
			playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
			// Hides any fake overlays left active in the scene before the base class sets up.
			ResetFakeWildReel();
			base.Awake();
		}

		protected override bool CheckRespin()
		{
			return nextRespin > 0;
		}

		/// <summary>
		/// Instant stop stays disabled during presentation. Reels with icon 61 are locked here so
		/// that the next respin leaves them in place.
		/// </summary>
		protected override IEnumerator ResultPresentation(Type spinType)
		{
			playControllerV5.disableInstantStop = true;
			EnableClimaxObject(false);
			for (var i = 0; i < reelManager.Length; i++)
			{
				if (IsWildReel(i))
				{
					reelManager[i].isReelLocked = true;
					ActiveFakeWildReel(i);
				}

				wildReels[i].ActiveReelDarkBlue(false);
				wildReels[i].ResetMaskImage();
			}

			// Pushes the bottom-row symbol of each reel to z -0.07; ResetSpinStatus and the bonus
			// entry put it back at 0.
			ShowSymbol(-0.07f);

			// The respin counter is hidden once no respins remain.
			if (nextRespin == 0)
			{
				wildReels[0].SetRespinAmount(nextRespin);
				wildReels[0].ActiveRespinAmountObject(false);
			}

			SpecialEventChecking(spinType);
			// A jackpot result ends the presentation here and skips the win display.
			if (jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				yield break;
			}

			if (spinType == Type.FreeSpin)
			{
				SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
			}

			if (totalCoinsWin > 0)
			{
				yield return new WaitForSeconds(0.2f);
				var isItBigWin = IsBigWin(currentMode, totalCoinsWin);
				if (isItBigWin)
				{
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}
				else
				{
					// A five-of-a-kind win starts a 2.5s coin loop; other wins start a 0.2s one.
					if (slotdata.totalWinOfAKind == 5)
					{
						StartCoroutine(UpdateCoinLoop(2.5f));
					}
					else
					{
						StartCoroutine(UpdateCoinLoop(0.2f));
					}
				}

				var waitTime = 0f;
				// A positive return means five of a kind; for example, 1.5 leads to a 2.0s wait
				// after its sound.
				waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
				if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2 controll2)
				{
					controll2.GetCustomAudioV2().FiveOfAKindSfx();
				}

				if (waitTime > 0)
				{
					yield return new WaitForSeconds(waitTime + 0.5f);
				}

				if (currentSlotMachine is ISupportCustomAudioV2 customAudioV2 && !inBigWin)
				{
					customAudioV2.GetCustomAudioV2().GeneralWinSfx();
				}

				if (!inBigWin)
				{
					dimObject.SetActive(true);	
					ShowAllWins();
					PlayHighSymbolSfx();
				}

				DimNotWinningIcon();
				if (isItBigWin)
				{
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}

				// Covers a plain spin with no respin pending, no autospin and no bonus; every
				// other case goes to the else branch.
				if (spinType == Type.Spin && nextRespin <= 0 && !IsAutoSpinAvailable() && slotdata.bonusAmount == 0)
				{
					if (currentMode == 0 && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					}

					// Free spins, a bonus or no win lines finish at once. Otherwise win lines play
					// after 2s, and only when no respin is pending.
					if (!isItBigWin && (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0))
					{
						OnFinishPlayWinLineAnimation();
					}
					else if (!isItBigWin)
					{
						if (slotdata.winLineCount > 0)
						{
							yield return new WaitForSeconds(2f);
						}

						if (nextRespin == 0)
						{
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
						else
						{
							OnFinishPlayWinLineAnimation();
						}
					}
				}
				else
				{
					// With no win lines, the wait for symbol animations stands in for the line
					// animation.
					if (slotdata.winLineCount == 0)
					{
						yield return new WaitForSeconds(symbolAnimationTime);
					}

					// After a big win, OnBigWinFinish does the finishing instead.
					if (!isItBigWin)
					{
						OnFinishPlayWinLineAnimation();
					}
				}
			}
			else
			{
				OnFinishPlayWinLineAnimation();
			}
		}

		/// <summary>
		/// Locks survive while respins remain, so locked reels keep their symbols through the whole
		/// respin run.
		/// </summary>
		public override void ResetSpinStatus()
		{
			if (nextRespin == 0)
			{
				for (var i = 0; i < reelManager.Length; i++)
				{
					reelManager[i].isReelLocked = false;
				}
			}

			ShowSymbol(0f);
			dimObject.SetActive(false);
			// Cleared so that CanDoClimaxEffectCondition cannot see reels from the previous spin.
			reelHighPayList = new List<int>();
			base.ResetSpinStatus();
		}

		protected override float ShowAllWins()
		{
			Debug.Log("Show All Winning Symbols");
			SlotMachineEvent.DoUpdateAllWinLine();
			// Way slots highlight winning symbols; line slots draw every winning line. The float
			// that is returned comes from the line manager.
			return isWaySlot ? reelsLineManager.ShowWinningSymbols(winningSymbolsList) : reelsLineManager.ShowAllWinLines(winningLineList);
		}

		/// <summary>
		/// Left empty so the base class does no respin syncing; wildReels[0] shows the counter
		/// instead.
		/// </summary>
		protected override void SyncReSpinData(int respin)
		{
		}

		protected override void SyncFreeSpinInfo()
		{
		}

		public override void ProcessServerSpinData(string rawJsonData)
		{
			// nextRespin is updated before the base class handles the same payload.
			ProcessServerNextRespin(rawJsonData);
			base.ProcessServerSpinData(rawJsonData);
		}

		/// <summary>
		/// Restores a session: each reel with icon 61 gets its overlay, and it is locked only if
		/// respins remain. The spin button is disabled whenever such a reel exists.
		/// </summary>
		public override void ProcessLoginLastResult(string jsonData)
		{
			ProcessServerNextRespin(jsonData);
			base.ProcessLoginLastResult(jsonData);
			ResetFakeWildReel();
			wildReels[0].SetRespinAmount(nextRespin);
			for (var i = 0; i < reelManager.Length; i++)
			{
				if (IsWildReel(i))
				{
					ActiveFakeWildReel(i);
					if (nextRespin > 0)
					{
						reelManager[i].isReelLocked = true;
					}
					else
					{
						reelManager[i].isReelLocked = false;
					}
					SM_PlayControllerManager.DisableSpinButton();
				}
			}
		}

		/// <summary>
		/// During a respin the counter shows what will remain after it; for example, nextRespin 3
		/// displays 2.
		/// </summary>
		protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
		{
			playControllerV5.disableInstantStop = false;
			if (nextRespin > 0)
			{
				room4900audioManager.PlayRespinBGM();
			}

			if (nextRespin == 0)
			{
				room4900audioManager.PlayNormalBGM();
				wildReels[0].ActiveRespinAmountObject(false);
				// At the end of a respin run, the wild objects on every reel are turned off.
				CleanWildReel();
			}
			else
			{
				wildReels[0].SetRespinAmount(nextRespin - 1);
			}

			// The overlays are hidden 0.5s later rather than at once, so they are still shown as
			// the reels start.
			LeanTween.delayedCall(gameObject, 0.5f, ResetFakeWildReel);
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}
		
		protected override IEnumerator RunBonusSpinAnimation()
		{
			yield return new WaitForSeconds(1f);
			// Starts the next spin without waiting for it to finish.
			StartCoroutine(GetSpinInfo(delay: 0f));
		}

		/// <summary>
		/// The order matters: glow first, then detection and its wait, then the quick-spin wait,
		/// then the reel stop and OnReelStopped. The dark backgrounds are cleared before the reels
		/// stop.
		/// </summary>
		protected override IEnumerator PreparingReelStop(Type spinType)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			yield return StartCoroutine(RandomActiveDoorGlow());
			yield return new WaitForSeconds(DetectWildReel());
			playControllerV5.disableInstantStop = false;
			CleanDarkBlueBg();
			var waitTime = GetWaitTimeIfQuickSpin();
			yield return new WaitForSeconds(waitTime);
			stopReelCo = StopReelAnimation();
			yield return StartCoroutine(stopReelCo);
			onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
		}

		protected override void OnThisReelStop(GameObject slotReelObject, int index)
		{
			// When reel 3 stops, the results queued on reels 0 and 2 decide the highlights: icon 3
			// on both lights icon 3, and icon 5 on both lights icon 5.
			if (index == 3)
			{
				if (IsHighLightReel(0,3) && IsHighLightReel(2, 3))
				{
					EnableClimaxObject();
				}

				if (IsHighLightReel(0, 5) && IsHighLightReel(2, 5))
				{
					EnableClimaxObject(true, 5);
				}
			}
		}

		/// <summary>
		/// True if any row of the reel has the icon queued as its result.
		/// </summary>
		private bool IsHighLightReel(int reelIndex, int icon)
		{
			for (var i = 0; i < currentSlotMachine.Rows(); i++)
			{
				if (reelManager[reelIndex].GetQueuedIconResult(i) == icon)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Skips the last reel. Enabling shows and plays HighLightObject only on slots that show
		/// symbolCode; disabling scales every HighLightObject to zero, whatever its icon.
		/// </summary>
		private void EnableClimaxObject(bool isEnable = true, int symbolCode = 3)
		{
			if (isEnable)
			{
				for (var i = 0; i < reelManager.Length - 1; i++)
				{
					for (var j = 0; j < currentSlotMachine.Rows(); j++)
					{
						var slot = reelManager[i].GetSlotIconManagerOnRow(j);
						var icon = slot.Icon;
						if (icon == symbolCode && slot.gameObject.transform.Find("HighLightObject") != null)
						{
							slot.gameObject.transform.Find("HighLightObject").transform.Find("symbol").GetComponent<tk2dSpriteAnimator>().Play(symbolCode.ToString());
							slot.gameObject.transform.Find("HighLightObject").transform.localScale = Vector3.one;
						}
					}
				}
			}
			else
			{
				for (var i = 0; i < reelManager.Length - 1; i++)
				{
					for (var j = 0; j < currentSlotMachine.Rows(); j++)
					{
						var slot = reelManager[i].GetSlotIconManagerOnRow(j);
						if (slot.gameObject.transform.Find("HighLightObject") != null)
						{
							slot.gameObject.transform.Find("HighLightObject").transform.localScale = Vector3.zero;
						}
					}
				}
			}
		}

		protected override IEnumerator EnterBonusGameEffect()
		{
			SlotMachineEvent.DoInputDisabled(true);
			StopIconAnimate();
			yield return new WaitForSeconds(1.5f);
			HighLightBonusSymbol();
			yield return new WaitForSeconds(0.5f);
			reelsLineManager.CancelWinLineCoroutine();
			audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
			GetReelSymbolsDoAnimation(ReelAnimation.Bonus);
			yield return new WaitForSeconds(1.5f);

			AutoSpinStopFunction();
			enterBonusMode = true;
			audioMixerManager.EnterBonus();
			PopUpManagerV2.GetInstance().PlayBonusPopup(false);
			LeanTween.delayedCall(gameObject, 1f, () => { ShowSymbol(0f); });
			Debug.Log("bonus is active!");
		}

		/// <summary>
		/// True if any queued row on the reel is icon 61.
		/// </summary>
		private bool IsWildReel(int reelIndex)
		{
			for (var i = 0; i < currentSlotMachine.Rows(); i++)
			{
				if (reelManager[reelIndex].GetQueuedIconResult(i) == 61)
				{
					return true;
				}
			}
			return false;
		}

		private void ShowSymbol(float posZ = 0f)
		{
			for (var i = 0; i < reelManager.Length; i++)
			{
				var row = currentSlotMachine.Rows() - 1;
				// Only the bottom row is touched; the cast requires that slot to be a
				// Room4900SymbolManager.
				var theSymbol = (Room4900SymbolManager)reelManager[i].GetSlotIconManagerOnRow(row);
				theSymbol.SetLayerAndPosition(posZ);
			}
		}

		/// <summary>
		/// Every row must be icon 201 or 202; for example, 201,202,201 gives true, while any other
		/// icon returns false at once.
		/// </summary>
		private bool IsHighPayReel(int reelIndex)
		{
			var result = true;
			for (var i = 0; i < currentSlotMachine.Rows(); i++)
			{
				result &= reelManager[reelIndex].GetQueuedIconResult(i) == 201 || reelManager[reelIndex].GetQueuedIconResult(i) == 202;
				if (result == false)
					return false;
			}
			return result;
		}
		
		/// <summary>
		/// The int overload of Range returns 1 to 4, so all three rolls match with a chance of 4/64
		/// = 1/16. No glow happens when nextRespin is 3.
		/// </summary>
		private bool IsRandomDoorGlow()
		{
			rand1 = UnityEngine.Random.Range(1, 5);
			rand2 = UnityEngine.Random.Range(1, 5);
			rand3 = UnityEngine.Random.Range(1, 5);

			if (rand1 == rand2 && rand2 == rand3 && nextRespin != 3)
			{
				return true;
			}

			return false;
		}

		private void ActiveDarkBlueBg()
		{
			for (var i = 0; i < reelManager.Length; i++)
			{
				wildReels[i].ActiveReelDarkBlue(true);
			}
		}
		
		/// <summary>
		/// Returns the pre-stop wait. During respins it is 6s if an unlocked reel has icon 61, and
		/// 3s otherwise. With no respin it is 4s if some reel is all 201/202, and 0 otherwise.
		/// </summary>
		private float DetectWildReel()
		{
			var waitTime = 0f;
			reelWildList = new List<int>();
			reelHighPayList = new List<int>();
			if (nextRespin > 0)
			{
				waitTime = 6f;
				playControllerV5.disableInstantStop = true;
				for (var i = 0; i < reelManager.Length; i++)
				{
					// Reels already locked by their Room4900RaReelManager are not animated again.
					if (IsWildReel(i) && !wildReels[i].isRaReelLock())
					{
						reelWildList.Add(i);
					}
					
					if (IsHighPayReel(i))
					{
						reelHighPayList.Add(i);
					}
				}

				if (reelHighPayList.Count > 0)
				{
					ActiveDarkBlueBg();
					for (var i = 0; i < reelHighPayList.Count; i++)
					{
						for (var j = 0; j < currentSlotMachine.Rows(); j++)
						{
							// IsHighPayReel guarantees that every row is 201 or 202, so the else
							// branch means 202.
							if (reelManager[reelHighPayList[i]].GetQueuedIconResult(j) == 201)
							{
								wildReels[reelHighPayList[i]].SetMaskImage(j, 201);
							}
							else
							{
								wildReels[reelHighPayList[i]].SetMaskImage(j, 202);
							}
							StartCoroutine(wildReels[reelHighPayList[i]].StartMaskAnimation());
						}
					}
				}
			
				if (reelWildList.Count == 0)
				{
					waitTime = 3f;
				}
				else
				{
					ActiveDarkBlueBg();
					for (var i = 0; i < reelWildList.Count; i++)
					{
						// The trail animation is given the respin count.
						StartCoroutine(wildReels[reelWildList[i]].AnimateTrailPos(nextRespin));
					}
				}
			}
			else
			{
				//Check HighPay
				for (var i = 0; i < reelManager.Length; i++)
				{
					if (IsHighPayReel(i))
					{
						reelHighPayList.Add(i);
					}
				}

				if (reelHighPayList.Count > 0)
				{
					waitTime = 4f;
					playControllerV5.disableInstantStop = true;
					ActiveDarkBlueBg();
					// This branch makes the only call in this class to the high-pay sound.
					room4900audioManager.PlayHighPayReelSfx();

					for (var i = 0; i < reelHighPayList.Count; i++)
					{
						for (var j = 0; j < currentSlotMachine.Rows(); j++)
						{
							if (reelManager[reelHighPayList[i]].GetQueuedIconResult(j) == 201)
							{
								wildReels[reelHighPayList[i]].SetMaskImage(j, 201);
							}
							else
							{
								wildReels[reelHighPayList[i]].SetMaskImage(j, 202);
							}
						}
						StartCoroutine(wildReels[reelHighPayList[i]].StartMaskAnimation());
					}
				}
			}
			return waitTime;
		}

		/// <summary>
		/// Candidates are the reels whose Room4900RaReelManager is not locked. They glow one at a
		/// time with 1s gaps; the glow and the dark backgrounds are then cleared and instant stop
		/// is allowed again.
		/// </summary>
		private IEnumerator RandomActiveDoorGlow()
		{
			reelGlowList = new List<int>();
			var timeWait = 0.1f;
			if (IsRandomDoorGlow())
			{
				playControllerV5.disableInstantStop = true;
				timeWait = 1f;
				ActiveDarkBlueBg();
					
				for (var i = 0; i < wildReels.Length; i++)
				{
					if (wildReels[i].isRaReelLock() == false)
					{
						reelGlowList.Add(i);
					}
				}

				for (var i = 0; i < reelGlowList.Count; i++)
				{
					var ranNum = UnityEngine.Random.Range(0, reelGlowList.Count);
					wildReels[reelGlowList[ranNum]].ActiveReelGlow(true);
					reelGlowList.Remove(ranNum);
					yield return new WaitForSeconds(timeWait);
				}

				CleanDarkBlueBg();
				playControllerV5.disableInstantStop = false;
			}
			else
			{
				timeWait = 0.01f;
				yield return new WaitForSeconds(timeWait);
			}
		}

		private void ActiveFakeWildReel(int index)
		{
			fakeWildReels[index].SetActive(true);
			// Sorting order 2 draws the overlay above the reel; ResetFakeWildReel returns it to 0.
			fakeWildReels[index].GetComponent<DragonBones.UnityArmatureComponent>().sortingOrder = 2;
		}
		
		private void CleanDarkBlueBg()
		{
			for (var i = 0; i < wildReels.Length; i++)
			{
				wildReels[i].ActiveReelDarkBlue(false);
				wildReels[i].ActiveReelGlow(false);
			}
		}

		private void ResetFakeWildReel()
		{
			// Only overlays active in the hierarchy are reset.
			for (var i = 0; i < fakeWildReels.Length; i++)
			{
				if (fakeWildReels[i].gameObject.activeInHierarchy)
				{
					fakeWildReels[i].GetComponent<DragonBones.UnityArmatureComponent>().sortingOrder = 0;
					fakeWildReels[i].SetActive(false);
				}
			}
		}

		private void CleanWildReel()
		{
			for (var i = 0; i < wildReels.Length; i++)
			{
				wildReels[i].ActiveWildObject(false);
			}
		}

		public int NextRespinCount()
		{
			return nextRespin;
		}

		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (var i = 0; i < currentSlotMachine.Rows(); i++)
			{
				// Counts per row, so a reel with two matching rows adds 2.
				switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
				{
					case 25: freespinIconCount++; break;
					case 5: jackpotIcon ++ ; break;
					case 3: bonusIconCount++; break;
				}
			}
		}

		/// <summary>
		/// Counts the reels up to and including index that hold each icon. The zoom depends on
		/// CheckCanPlaySoundScheme, with 3 needed on an R5_135 pattern. Icon 5 takes precedence
		/// over icon 3 on the current reel.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
			var totalFreeSpinIconDisplayed = 0;
			var totalJackpotIconDisplayed = 0;
			var totalBonusIconDisplayed = 0;

			for (var i = 0; i < index; i++)
			{
				if (reelManager[i].IsReelContains(5))
				{
					totalJackpotIconDisplayed++;
				}
				
				if (reelManager[i].IsReelContains(25))
				{
					totalFreeSpinIconDisplayed++;
				}
				
				if (reelManager[i].IsReelContains(3))
				{
					totalBonusIconDisplayed++;
				}
			}
			
			if (reelManager[index].IsReelContains(5))
			{
				totalJackpotIconDisplayed++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpotIconDisplayed, 3, ReelPattern.R5_135, false))
				{
					reelManager[index].ZoomSymbolOfType(5);
				}
			}
			else if (reelManager[index].IsReelContains(3))
			{
				totalBonusIconDisplayed++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, totalBonusIconDisplayed, 3, ReelPattern.R5_135, false))
				{
					reelManager[index].ZoomSymbolOfType(3);
				}
			}
		}

		/// <summary>
		/// Climax is blocked when reel 4 is in reelHighPayList or the last reel holds icon 61.
		/// Otherwise jackpot or bonus counts are checked with a one-based reel position.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			for (var i = 0; i < reelHighPayList.Count; i++)
			{
				if (reelHighPayList[i] == 4)
				{
					return false;
				}
			}

			if (reelManager[reelManager.Length - 1].IsReelContains(61))
			{
				return false;
			}
			
			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135, false))
			{
				return true;
			}

			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R5_135, false))
			{
				return true;
			}
			return false;
		}

		protected override void UpdatePlayerBalanceAfterSpin()
		{
			// The bet is deducted only when no respin is pending.
			if (nextRespin == 0)
			{
				Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance -= slotdata.totalBet;
			}
			else
			{
				Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance = Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance;
			}
		}

		protected override void OnBigWinFinish(bool isShow)
		{
			// After a big win that paid coins: wins show after 0.1s, then once symbolAnimationTime
			// has passed the animations stop and win lines play or finish. The spin button returns
			// only if no respin is pending; otherwise the control panel stays disabled.
			if (!isShow && (totalCoinsWin > 0))
			{
				if (currentSlotMachine is ICustomAudioV2 customAudioV2)
				{
					customAudioV2.AllWinSfx();
				}
				StartCoroutine(OnCompleteAction(0.1f, () =>
				{
					dimObject.SetActive(true);	
					ShowAllWins();
					DimNotWinningIcon();
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
					{
						StopIconAnimate();
						EnableFreeSpinButton();

						if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable() && nextRespin == 0)
						{
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
						else
						{
							OnFinishPlayWinLineAnimation();
						}

						if (nextRespin == 0)
						{
							SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
						}
						else
						{
							currentSlotMachine.playController.DoDisablePlayControlPanel(true);
						}
					}));
				}));
			}
		}
	}
} 
