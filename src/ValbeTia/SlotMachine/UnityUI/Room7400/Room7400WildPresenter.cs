/*
 * A reel result executor for one reel set that maintains wild "stick frames". On each result,
 * cells whose hit status equals hitIndex are queued as pending. Shortly after the reels stop they
 * become frame objects, which persist in generatedFrameList across spins. In base spin the frames
 * are swapped to wildSymbolID once the sub-feature counter reaches 10. In free game and super
 * bonus the presenter first waits for Room7400WildManager to spread green-key frames across reel
 * sets, and it swaps when the free-spin executed count reaches 10 with mode 0. After login,
 * PreSetupFrame rebuilds frames from stored hit status while onSetup is true. A change of bet
 * index hides the frame pool, and ChangeBetSizeHandler can then discard the frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
	public class Room7400WildPresenter : ReelResultPresentExecutor
	{
		[Header("Game Settings")]
		public bool onSetup = true;

		[SerializeField] private SlotMachineController smc;
		[SerializeField] private BigSymbolReelResultPresenter bigSymbolPresenter;
		[SerializeField] private Room7400LayoutSwitcher layoutSwitch;
		[SerializeField] private GenericUnityEventTriggerHandler audioControl;
		[SerializeField] private Room7400WildManager manager;

		private ExecutorState[] involvedState;

		/// <summary>
		/// Copied from the layout switcher at setup and on each result; it picks the presentation
		/// path in ExecutePresentation.
		/// </summary>
		private GameModeType currentGameType;

		[SerializeField] private Room7400WildProperty[] targetWildProperies;
		public GameObject framePool;
		[Header("Wild Setting")]
		[SerializeField]
		private int wildSymbolID = 1;
		/// <summary>
		/// The hit-status value that marks a cell for a stick frame.
		/// </summary>
		[SerializeField]
		private int hitIndex = 1;
		/// <summary>
		/// Frames that persist across spins until they are swapped to wilds, refreshed on a layout
		/// change, or discarded after a bet change.
		/// </summary>
		private List<GeneratedFrames> generatedFrameList = new List<GeneratedFrames>();
		/// <summary>
		/// Filled by ExecuteResult and emptied by CleanUpOnPendingList, whose emptiness the state
		/// coroutines wait on.
		/// </summary>
		private List<PendingFrames> onPendingFrameList = new List<PendingFrames>();
		private List<Vector2Int> resultKeyLocIndex = new List<Vector2Int>();

		[SerializeField]
		private float spinStopDuration = 0.3f;
		[SerializeField]
		private float delayDurationAfterWildAppear = 1f;
		/// <summary>
		/// Makes UpdateFreeSpinOnSetupFlag run only on the first result outside free spin.
		/// </summary>
		private bool updateOnce;

		/// <summary>
		/// The multiplier applied to each available bet amount when matching the total bet.
		/// </summary>
		private int totalWinLine = 50;

		//Big Symbol Functional Feature///
		private bool isSkip;

		private bool presentationValidFlag;
		/////////////////////////

		/// Change Bet ///////////////
		private int currentBetIndex;
		/// <summary>
		/// While this is set, frame animations are skipped and the frame pool stays hidden.
		/// </summary>
		private bool hasChangeBetSize;
		//////////////

		public bool GetIsSkip()
		{
			return isSkip;
		}

		public ReelController GetReelController()
		{
			return reelController;
		}

		public Vector3 GetForegroundSymbolPosition(int reelIndex, int posIndex)
		{
			return reelController.GetForegroundSymbolPosition(reelIndex, posIndex);
		}

		public Room7400WildProperty[] GetWildProperty()
		{
			return targetWildProperies;
		}

		public List<GeneratedFrames> GetGeneratedFrameList()
		{
			return generatedFrameList;
		}

		public void PlayGeneratedFrameAnimation()
		{
			AllGeneratedFramePlayAnimation();
		}

		/// <summary>
		/// Destroys every frame object and clears the pending list and the key locations. The
		/// layout switcher calls this for the side being left.
		/// </summary>
		public void RefreshGeneratedFrameList()
		{
			RemoveAllFromGeneratedList();
			RemoveAllFromPendingList();
			resultKeyLocIndex.Clear();
		}

		protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
		{
			involvedState = new[] { ExecutorState.Stopped };
			currentGameType = layoutSwitch.GetCurrentType();
		}

		protected override ExecutorState[] GetInvolvedStates()
		{
			return involvedState;
		}

		public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
		{
			base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
		}

		protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
		{
			if (onSetup)
			{
				PreSetupFrame(resultdata.hitStatus);
			}
		}

		protected override void ExecuteResult(ResultPresentProperties presentProperties)
		{
			// Only the first reel data entry of the result is read.
			int[][] hitstatusData = presentProperties.resultData[0].hitStatus;
			int[][] symbolIdData = presentProperties.resultData[0].symbolIds;

			//reset flag onSetup first;
			resultKeyLocIndex = new List<Vector2Int>();
			currentGameType = layoutSwitch.GetCurrentType();
			onSetup = false;
			isSkip = false;

			// onSetup was just set false, so this runs on the first result outside free spin and
			// then never again because of updateOnce.
			if (!onSetup && !updateOnce && !IsFreeSpinMode())
			{
				updateOnce = true;
				layoutSwitch.UpdateFreeSpinOnSetupFlag();
			}

			for (int reelIndex = 0; reelIndex < hitstatusData.Length; reelIndex++)
			{
				for (int posIndex = 0; posIndex < hitstatusData[reelIndex].Length; posIndex++)
				{
					Vector2Int indexKey = new Vector2Int(reelIndex, posIndex);
					int symbolId = symbolIdData[reelIndex][posIndex];
					// Cells holding a configured wild property id or 201 are kept for
					// ChangeGeneratedFrameSpriteOrder.
					if (IsTheTargetWildProperty(symbolId) || symbolId == 201)
                    {
						resultKeyLocIndex.Add(indexKey);
                    }

					// Pending entries are unique per cell. The list is not cleared here, so
					// entries remain until CleanUpOnPendingList turns them into frames.
					if (hitstatusData[reelIndex][posIndex] == hitIndex)
					{
						if (!IsTheTargetInPending(indexKey))
						{
							onPendingFrameList.Add(new PendingFrames(symbolId, indexKey));
						}
					}
				}
			}
			//set presentation valid falg
			presentationValidFlag = onPendingFrameList.Count > 0;
		}

		/// /// BIG SYMBOL FUNCTION IMPLEMENT///// ///
		protected override bool IsPresentationValid()
		{
			return presentationValidFlag;
		}

		protected override void ExecuteStateChange(ExecutorState targetState)
		{
			if (targetState != ExecutorState.Stopped)
			{
				return;
			}
			//Reset flag varaible for repair
			isSkip = false;
			//This Wild implementation use the result of bigsymbol
			//to determine the wild symbol appear location
			StartCoroutine(CleanUpOnPendingList(spinStopDuration));
			//create big symbol list
			CreateBigSymbolListToRepair();
			//change state
			ExecutePresentation(targetState);
		}

		protected override void ExecuteSkip()
		{
			if (isSkip)
			{
				return;
			}
			isSkip = true;
		}

		/// <summary>
		/// A mode outside the three handled ones never completes the state.
		/// </summary>
		private void ExecutePresentation(ExecutorState targetState)
		{
			switch (currentGameType)
			{
				case GameModeType.normal:
					StartCoroutine(DelayStateChange(targetState));
					break;
				case GameModeType.freeGame:
				case GameModeType.superBonus:
					StartCoroutine(onWaitManagerPresent(targetState));
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Swapping happens only when a ten-round condition holds and frames exist. Otherwise the
		/// state completes at once and the frames carry over to the next spin.
		/// </summary>
		private IEnumerator DelayStateChange(ExecutorState targetState)
		{
			yield return new WaitUntil(() =>
			{
				return onPendingFrameList.Count == 0;
			});

			if (HasTenRoundBaseSpin() || HasTenRoundFreeSpin())
			{
				if (generatedFrameList.Count > 0)
				{
					StartCoroutine(onWaitSwapFrame(targetState));
					yield break;
				}
			}

			StateExecuteCompleted(targetState);
		}

		private IEnumerator onWaitSwapFrame(ExecutorState targetState)
		{
           
			if (IsFreeSpinMode())
			{
				//Set Repair point here to avoid other wild appear on expanded list
				CreateBigSymbolListToRepair();
			}
			//swap foreground symbol to wild
			SwapFrameToWild();
			audioControl.TriggerEventWithKey("PlayAudio");
			yield return new WaitForSeconds(delayDurationAfterWildAppear);

			StateExecuteCompleted(targetState);
		}

		/// <summary>
		/// Each presenter in free spin registers with the manager, which acts once all of them have
		/// registered. After onComplete, the presenter waits half of delayDurationAfterWildAppear
		/// (0.5 s with the default 1 s) and then takes the base path.
		/// </summary>
		private IEnumerator onWaitManagerPresent(ExecutorState targetState)
		{
			yield return new WaitUntil(() =>
			{
				return onPendingFrameList.Count == 0;
			});

			manager.CaptureGeneratedFrameList2();
			yield return new WaitUntil(() =>
			{
				return manager.GetOnComplete();
			});

			//small delay
			yield return new WaitForSeconds(delayDurationAfterWildAppear / 2f);

			StartCoroutine(DelayStateChange(targetState));
		}

		public void PreSetupFrame(int[][] hitStatusData)
		{//Set Stick Frame
			// Gives up and clears onSetup when setup is already over, no hit status was passed, or
			// the base counter is already at 10 or more outside free spin.
			if (!onSetup || hitStatusData == null || (!IsFreeSpinMode() && GetBaseSpinCounter() >= 10))
			{
				onSetup = false;
				return;
			}
			for (int reelIndex = 0; reelIndex < hitStatusData.Length; reelIndex++)
			{
				for (int posIndex = 0; posIndex < hitStatusData[reelIndex].Length; posIndex++)
				{
					if (hitStatusData[reelIndex][posIndex] == hitIndex)
					{
						Vector2Int indexKey = new Vector2Int(reelIndex, posIndex);
						GenerateStickFrame(indexKey);
					}
				}
			}
		}

		/// <summary>
		/// Restored frames are marked animated during setup, so AllGeneratedFramePlayAnimation
		/// resumes them instead of replaying their animation. A frame placed on a cell that already
		/// has one is flagged selfDestory and is destroyed on the next animation pass.
		/// </summary>
		private void GenerateStickFrame(Vector2Int locationIndex, int targetId = 8021)
		{
			bool startOnFrame = false;
			bool preGenerated = false;

			//Generate When Position is on Newly Appear
			Vector3 pos = reelController.GetReelIndexPos(locationIndex.x, locationIndex.y);
			GameObject frame = Instantiate(GetWildPropertyPrefab(targetId), pos, Quaternion.identity);

			frame.transform.SetParent(framePool.transform);
			frame.transform.LeanSetLocalPosZ(GetTragetFramePositionZ());
			frame.transform.localScale = Vector3.one;

			//Check if it's been generated before but not on any appear symbol`
			if (IsTheTargetBeenGenerated(locationIndex))
			{
				preGenerated = true;
			}

			if (onSetup)
			{
				startOnFrame = true;
			}

			generatedFrameList.Add(new GeneratedFrames(frame, locationIndex, targetId, startOnFrame, preGenerated));
		}

		public void GenerateStickFrame(PendingFrames targetPendingFrame)
		{
			//Generate When Position is on Newly Appear
			Vector2Int indexkey = targetPendingFrame.frameIndex;
			int targetId = targetPendingFrame.symbolID;
			GenerateStickFrame(indexkey, targetId);
		}

		/// <summary>
		/// In free spin the Z value comes from the manager's shared sequence. In base spin it is
		/// minus the frame count minus 11, for example -11 with no frames and -14 with three.
		/// </summary>
		private float GetTragetFramePositionZ()
		{
			if (IsFreeSpinMode())
			{
				return manager.GetZPositionForTheFrame();
			}
			return -generatedFrameList.Count - 1 - 10;
		}

		/// <summary>
		/// Iterates backwards so that RemoveTargetFromGeneratedList's RemoveAt leaves the indices
		/// still to be visited unchanged.
		/// </summary>
		private void AllGeneratedFramePlayAnimation()
		{
			if (generatedFrameList.Count <= 0 || hasChangeBetSize)
			{
				return;
			}

			for (int i = generatedFrameList.Count - 1; i >= 0; i--)
			{
				var frameProperty = generatedFrameList[i];
				if (frameProperty.selfDestory)
				{
					RemoveTargetFromGeneratedList(i);
					continue;
				}

				if (!frameProperty.frameAnimated)
				{
					frameProperty.TriggerPrefabEvent("PlayAnimation");
					audioControl.TriggerEventWithKey("WildDisappear");
					frameProperty.frameAnimated = true;
				}
				else
				{
					frameProperty.TriggerPrefabEvent("ResumeLayer");
				}
			}

		}

		/// <summary>
		/// Each frame cell that matches a symbol object's LocationIndex becomes wildSymbolID. Big
		/// symbols are then repaired from the list captured earlier by CreateBigSymbolListToRepair.
		/// Hit animations play on all symbols, the frames are destroyed, and the manager's Z
		/// sequence restarts.
		/// </summary>
		private void SwapFrameToWild()
		{
			List<ReelObjectSymbol> allTargetSymbol = reelController.GetSymbolObjects();

			for (int i = 0; i < allTargetSymbol.Count; i++)
			{
				for (int j = 0; j < generatedFrameList.Count; j++)
				{
					Vector2Int locationIndex = generatedFrameList[j].frameIndex;

					if ((Vector2)locationIndex == allTargetSymbol[i].LocationIndex)
					{
						reelController.ReplaceForegroundSymbol(wildSymbolID, locationIndex.x, locationIndex.y);
					}
				}
			}

			//fix for big symbol here
			RepairBigSymbol();

			PlayWildHitAnimation();
			RemoveAllFromGeneratedList();

			//cleanup captured data for re generation
			if (manager != null)
			{
				manager.ClearListOfZPosition();
			}
		}

		private void PlayWildHitAnimation()
		{
			List<ReelObjectSymbol> allTargetSymbol = reelController.GetSymbolObjects();

			for (int i = 0; i < allTargetSymbol.Count; i++)
			{
				ReelObjectSymbol obj = allTargetSymbol[i];
				obj.FireEvent("PlayHitAnimation");
			}
		}

		/// <summary>
		/// Fires "ChangeOrder" on frames over cells that held a wild property id or 201 in the last
		/// result.
		/// </summary>
		public void ChangeGeneratedFrameSpriteOrder()
		{
			if (generatedFrameList.Count <= 0 || resultKeyLocIndex.Count <= 0)
			{
				return;
			}

			for (int i = 0; i < generatedFrameList.Count; i++)
			{
				for (int j = 0; j < resultKeyLocIndex.Count; j++)
				{
					var frames = generatedFrameList[i];
					var indexKey = resultKeyLocIndex[j];

					if (frames.frameIndex == indexKey)
					{
						frames.TriggerPrefabEvent("ChangeOrder");
					}
				}
			}
		}

		public bool IsTheTargetBeenGenerated(Vector2Int locationIndex)
		{
			if (generatedFrameList.Count <= 0)
			{
				return false;
			}
			for (int i = 0; i < generatedFrameList.Count; i++)
			{
				Vector2Int index = generatedFrameList[i].frameIndex;
				if (index == locationIndex)
				{
					return true;
				}

			}
			return false;
		}

		/// <summary>
		/// Besides destroying the frames, this clears the bet-change flag and re-activates the
		/// frame pool that CaptureBetSize may have hidden.
		/// </summary>
		private void RemoveAllFromGeneratedList()
		{
			if (generatedFrameList.Count <= 0)
			{
				return;
			}

			for (int i = generatedFrameList.Count - 1; i >= 0; i--)
			{
				RemoveTargetFromGeneratedList(i);

			}
			generatedFrameList = new List<GeneratedFrames>();

			//Reset bet size flag
			if (hasChangeBetSize)
			{
				hasChangeBetSize = false;
			}

			if (!framePool.activeInHierarchy)
			{
				framePool.SetActive(true);
			}
		}

		private void RemoveTargetFromGeneratedList(int targetIndex)
		{
			Destroy(generatedFrameList[targetIndex].framePrefab);
			generatedFrameList.RemoveAt(targetIndex);
		}

		private IEnumerator CleanUpOnPendingList(float time)
		{
			if (onPendingFrameList.Count <= 0)
			{
				yield break;
			}
			yield return new WaitForSeconds(time);

			for (int i = 0; i < onPendingFrameList.Count; i++)
			{
				// A cell already framed is skipped unless its pending symbol id is 8031, in which
				// case a second frame is made there.
				if (!IsTheTargetBeenGenerated(onPendingFrameList[i].frameIndex) || onPendingFrameList[i].symbolID == 8031)
				{
					GenerateStickFrame(onPendingFrameList[i]);
				}
			}

			RemoveAllFromPendingList();

		}

		private bool IsTheTargetInPending(Vector2Int locationIndex)
		{
			for (int i = 0; i < onPendingFrameList.Count; i++)
			{
				if (onPendingFrameList[i].frameIndex == locationIndex)
				{
					return true;
				}
			}
			return false;
		}

		private void RemoveAllFromPendingList()
		{
			if (onPendingFrameList.Count <= 0)
			{

				return;
			}

			onPendingFrameList.Clear();
			//clear list
			onPendingFrameList = new List<PendingFrames>();
		}

		//Check Feature Flag
		private bool IsFreeSpinMode()
		{
			if (smc.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
			{
				return true;
			}

			return false;
		}

		private bool HasTenRoundFreeSpin()
		{
			//Skip First Increment. As presenter check before increment. as 10 will generate skip on 11.
			if (IsFreeSpinMode() && GetFreeSpinCounter() >= 10 && smc.SlotDataHandler.GetFreeSpinDataClone.mode == 0)
			{
				return true;
			}

			return false;
		}

		private int GetFreeSpinCounter()
		{
			return smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinExecutedCount;
		}

		private bool HasTenRoundBaseSpin()
		{
			//Skip freeSpinExecutedCount, as presenter check before increment
			if (!IsFreeSpinMode() && GetBaseSpinCounter() >= 10)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// During setup, lastFeatureType is used, falling back to featureType when it is 0. After
		/// setup, featureType is always used.
		/// </summary>
		private int GetBaseSpinCounter()
		{
			int result = 0;
			//user setup feature type
			if (onSetup)
			{
				result = smc.SlotDataHandler.GetSubFeatureDataClone.lastFeatureType;
				if (result == 0)
				{
					result = smc.SlotDataHandler.GetSubFeatureDataClone.featureType;
				}
			}
			else
			{
				result = smc.SlotDataHandler.GetSubFeatureDataClone.featureType;
			}
			return result;
		}

		//General Function Check Target
		private bool IsTheTargetWildProperty(int targetId)
		{
			for (int i = 0; i < targetWildProperies.Length; i++)
			{
				if (targetWildProperies[i].GetSymbolId() == targetId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Falls back to the first configured prefab when no id matches, so targetWildProperies
		/// must not be empty.
		/// </summary>
		private GameObject GetWildPropertyPrefab(int targetId)
		{
			for (int i = 0; i < targetWildProperies.Length; i++)
			{
				if (targetWildProperies[i].GetSymbolId() == targetId)
				{
					return targetWildProperies[i].GetPrefab();
				}
			}

			//Defalt return 
			return targetWildProperies[0].GetPrefab();
		}

		/// <summary>
		/// PreRepairSymbol must run before RepairBigSymbol so the big-symbol presenter has a list
		/// to restore.
		/// </summary>
		public void CreateBigSymbolListToRepair()
		{
			bigSymbolPresenter.PreRepairSymbol();
		}

		public void RepairBigSymbol()
		{
			bigSymbolPresenter.RepairSymbol();
		}

		/// <summary>
		/// Capture BeSize for check if onstate in new antipa
		/// </summary>
		public void CaptureBetSize(int betIndex)
		{//Called Outside where smc.isready flag triggered
			//Capture totalbetindex
			if (generatedFrameList.Count <= 0)
			{
				return;
			}

			long totalbet = smc.SlotDataHandler.TotalBet;
			long[] availabeBetAmout = smc.SlotDataHandler.AvailableBetAmounts;
			currentBetIndex = FindTotalBetIndex(totalbet, availabeBetAmout);

			if (currentBetIndex != betIndex)
			{//TotallBetDifferent Hide Frame Here
				hasChangeBetSize = true;
				framePool.SetActive(false);
			}
			else
			{//enable back
				hasChangeBetSize = false;
				framePool.SetActive(true);
			}
		}

		public void ChangeBetSizeHandler()
		{
			if (hasChangeBetSize)
			{
				//reset current bet size flag on new bet
				RemoveAllFromGeneratedList();
			}
		}

		/// <summary>
		/// For example, amounts {1, 2, 5} and a total bet of 100 match at index 1, because 2 × 50 =
		/// 100. With no match it logs an error and returns -1.
		/// </summary>
		private int FindTotalBetIndex(long targetTotalBet, long[] availableBetAmounts)
		{
			for (int i = 0; i < availableBetAmounts.LongLength; i++)
			{
				long totalBet = availableBetAmounts[i] * totalWinLine;
				if (totalBet == targetTotalBet)
				{
					return i;
				}
			}
			Debug.LogError("Undefined total bet index");
			return -1;
		}
	}
}
