using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OneSDK.Slot;
using TMPro;
using ValbeTia.LocalizationHandler;
using System.Linq;
using ValbeTia.Utils;

using ValbeTia.Popup.v3;
using ValbeTia.ThemeManagerV2.Helpper;
using ValbeTia.SlotMachine.UnityUI.Tournament;
#if !UNITY_EDITOR && (UNITY_ANDROID || UNITY_IOS)
#endif
namespace ValbeTia.SlotMachine.UnityUI
{
	public partial class SlotMachineController : SlotMachineGame
	{
		[Serializable]
		public class LoadingHandler
		{
			[SerializeField] private bool startWithLoadingIndicator = true;
			[SerializeField] private bool bindLoadingToLogin = true;
			[SerializeField] private float minLoadingTime = 2f;
			[SerializeField] private FloatEvent reportProgressEvent;

			private float startTime;

			private MonoBehaviour monoAuthority;
			private Action loadingCompletedCallback;

			public void Setup(MonoBehaviour monoAuthority, Action loadingCompletedCallback)
			{
				if (startWithLoadingIndicator) LoadingIndicatorManager.Show();

				startTime = Time.time;
				this.monoAuthority = monoAuthority;
				this.loadingCompletedCallback = loadingCompletedCallback;
			}

			public void PostLoginHandler()
			{
				if (!bindLoadingToLogin) return;

				float expendedLoadingTime = Time.time - startTime;
				if (expendedLoadingTime >= minLoadingTime)
				{
					LoadingFinished();
					return;
				}
				else
				{
					monoAuthority.StartCoroutine(ExecuteHideLoading());
				}
			}

			public void PostRequestBackLobbyHandler()
			{

			}

			public void ManualHideLoading()
			{
				LoadingFinished();
			}

			private IEnumerator ExecuteHideLoading()
			{
				float expendedLoadingTime = Time.time - startTime;
				ReportProgress(expendedLoadingTime / minLoadingTime);
				while (Time.time - startTime < minLoadingTime)
				{
					yield return null;
					float progress = (Time.time - startTime) / minLoadingTime;
					if (progress > 1f) progress = 1f;
					ReportProgress(progress);
				}
				LoadingFinished();
			}

			private void LoadingFinished()
			{
				LoadingIndicatorManager.Hide();
				loadingCompletedCallback();
			}

			private void ReportProgress(float progress)
			{
				if(reportProgressEvent != null)reportProgressEvent.Invoke(progress);
			}
		}

		[Serializable]
		public class ReSpinHandler
		{
			[SerializeField] private HandleMethod handleMethod;
			[SerializeField] private bool useCustomResultPresentation;
			[SerializeField] private bool skipReelSpinPresentation;
			[SerializeField] private bool resultPresentSkippable;
			[SerializeField] private bool useAccumulateWinAmountForWinEvent;
			[SerializeField] private bool disableBalanceUpdate;

			private Action<NetworkRequestHandler.RequestType, object[]> requestSpinAction;
			private bool respinRequested;

			public bool UseAccumulateWinAmountForWinEvent => useAccumulateWinAmountForWinEvent;
			public bool DisableBalanceUpdate => disableBalanceUpdate;
			public bool ReSpinRequested => respinRequested;

			public void Setup(Action<NetworkRequestHandler.RequestType, object[]> requestSpinAction)
			{
				this.requestSpinAction = requestSpinAction;
			}

			public void HandleRespin(MainLayoutHandler.Layout currentLayout)
			{
				respinRequested = true;
				if (handleMethod == HandleMethod.SendDefaultSpinRequest)
				{
					if (currentLayout == MainLayoutHandler.Layout.Normal)
					{
						requestSpinAction(NetworkRequestHandler.RequestType.Spin, null);
					}
					else if (currentLayout == MainLayoutHandler.Layout.FreeSpin)
					{
						requestSpinAction(NetworkRequestHandler.RequestType.FreeSpin, null);
					}
				}
			}

			public string ResolvePostReelStopPresentKey()
			{
				if (respinRequested)
				{
					respinRequested = false;
					if (useCustomResultPresentation)
					{
						return "ReSpin";
					}
				}
				return string.Empty;
			}

			public bool ShouldSkipReelSpin()
			{
				return respinRequested && skipReelSpinPresentation;
			}

			public enum HandleMethod
			{
				SendDefaultSpinRequest
			}
		}

		public class SpinData
		{
			public MainLayoutHandler.Layout layout;
			public bool isReSpin = false;
			public bool isLastRespin = false;
		}

		[Serializable]
		public class AutoSpinHandler : FlowExecutor
		{
			[SerializeField] bool shellMode = false;

			public Action<int, object> requestSpinAction;
			public Action autoSpinStartedCallback;
			public Action autoSpinFinishedCallback;
			public Action<int> spinCountChangedCallback;
			public Action stopAutoSpinRequestedCallback;

			private int spinIdentifier;
			public object spinParameter;
			private int remainingSpinCount;
			private bool autoSpining;
			private bool interuptSpin;
			private MonoBehaviour monoAuthority;
			private Coroutine delayCr;
			private int markedRemainingCount;

			public int RemainingSpinCount => remainingSpinCount;
			public int MarkedRemainingCount => markedRemainingCount;

			public void Setup(MonoBehaviour monoAuthority)
			{
				this.monoAuthority = monoAuthority;
			}

			public void ExecuteAutoSpin(int count, int spinIdentifier, object spinParameter)
			{
				remainingSpinCount = count;
				this.spinIdentifier = spinIdentifier;
				this.spinParameter = spinParameter;

				if (remainingSpinCount == 0)
				{
					return;
				}
				if (spinCountChangedCallback != null)
				{
					spinCountChangedCallback(this.remainingSpinCount);
				}

				interuptSpin = false;
				autoSpining = true;
				if(autoSpinStartedCallback != null)
				{
					autoSpinStartedCallback();
				}
				if (requestSpinAction != null)
				{
					requestSpinAction(spinIdentifier, spinParameter);
				}
			}


			public void AutoSpinNextInterationHandler(float delay)
			{
				if (!autoSpining) return;

				Debug.Log("SlotMachineController -> AutoSpinHandler -> AutoSpinNextInterationHandler(" + delay + ")");
				if (delayCr != null)
				{
					monoAuthority.StopCoroutine(delayCr);
				}
				if (!shellMode)
				{
					delayCr = monoAuthority.StartCoroutine(DoRespin(delay));
				}
			}

			public void SetShellMode(bool shellMode)
			{
				this.shellMode = shellMode;
			}

			private IEnumerator DoRespin(float delay)
			{
				if (!autoSpining) yield break;
				yield return new WaitForSeconds(delay);
				if (autoSpining)
				{
					DoSpinCountIncrementHandler();
				}
			}

			public void DoSpinCountIncrementHandler(bool ignoreShellMode = false)
			{
				if (shellMode && !ignoreShellMode)
				{
					return;
				}

				if (autoSpining)
				{
					if (remainingSpinCount != -1)
					{
						if (!interuptSpin)
						{
							remainingSpinCount--;
						}
					}
				}

				if(spinCountChangedCallback != null)
				{
					spinCountChangedCallback(this.remainingSpinCount);
				}

				if (remainingSpinCount == 0 || interuptSpin)
				{
					autoSpining = false;
					interuptSpin = false;
					if(autoSpinFinishedCallback != null)
					{
						autoSpinFinishedCallback();
					}
				}
				else
				{
					if (requestSpinAction != null)
					{
						requestSpinAction(spinIdentifier, spinParameter);
					}
				}
			}

			public void StopAutoSpin()
			{
				if (autoSpining)
				{
					if (!interuptSpin)
					{
						stopAutoSpinRequestedCallback();
						interuptSpin = true;
						remainingSpinCount = 0;
					}
				}
			}

			public void KillAutoSpin(bool markBeforeKill = false)
			{
				if(markBeforeKill && remainingSpinCount != 0)
				{
					MarkRemainingCount();
				}

				autoSpining = false;
				interuptSpin = false;
				remainingSpinCount = 0;
				if (delayCr != null)
				{
					monoAuthority.StopCoroutine(delayCr);
				}
			}

			public void SkipDelay()
			{
				if (!autoSpining) return;

				if (delayCr != null)
				{
					monoAuthority.StopCoroutine(delayCr);
				}
				DoSpinCountIncrementHandler();
			}

			public bool IsAutoSpining()
			{
				return autoSpining;
			}

			public bool IsSpinInterupted()
			{
				return interuptSpin;
			}

			public void AddSpinCount(int extraCount)
			{
				remainingSpinCount += extraCount;
			}

			public void SetSpinCount(int targetCount)
			{
				remainingSpinCount = targetCount;
			}

			public void MarkRemainingCount()
			{
				markedRemainingCount = remainingSpinCount;
			}

			public void ResetRemainingCountMarking()
			{
				markedRemainingCount = 0;
			}
		}

		public class LineBetHandler : FlowExecutor
		{
			#region member
			List<CrucialEventConditionChecker.CrucialEventType> remainingEvents;
			bool activated;

			long keptLineBet;

			SlotDataController slotDataController;
			MonoBehaviour monoAuthority;
			Action<long, bool> updateBetTextAction;
			#endregion

			public LineBetHandler() { }
			public void Setup(List<CrucialEventConditionChecker.CrucialEventType> triggeredEvents, SlotDataController slotDataController, Action<long, bool> updateBetTextAction, MonoBehaviour monoAuthority)
			{
				this.slotDataController = slotDataController;
				this.monoAuthority = monoAuthority;
				this.updateBetTextAction = updateBetTextAction;

				var mData = slotDataController.GetMDataClone;
				// for no event special case
				if (triggeredEvents.Count == 0)
				{
					var newBet = default(long);
					if (slotDataController.AvailableBetAmounts.IsListContainsItem(slotDataController.LineBet))
					{
						newBet = slotDataController.LineBet;
					}
					else if (slotDataController.AvailableBetAmounts.IsListContainsItem(mData.defaultLineBet))
					{
						newBet = mData.defaultLineBet;
					}
					if (newBet != 0)
					{
						UpdateLineBet(newBet, true);
					}
					else
					{
						FireError(40701);
					}
				}
				else
				{
					if (slotDataController.LineBet != mData.defaultLineBet && mData.defaultLineBet != 0)
					{
						if (!slotDataController.AvailableBetAmounts.IsListContainsItem(slotDataController.LineBet))
						{
							activated = true;
							keptLineBet = slotDataController.GetMDataClone.defaultLineBet;
						}
					}
					UpdateLineBet(slotDataController.LineBet, true);
				}

				remainingEvents = triggeredEvents;
			}

			public void OnConditionFulfilled(CrucialEventConditionChecker.CrucialEventType eventType)
			{
				if (!activated) return;
				if (!remainingEvents.Contains(eventType)) return;
				remainingEvents.Remove(eventType);
			}

			public void OnDeactiveDetectionChecking()
			{
				if (!activated) return;
				if (remainingEvents.Count != 0) return;

				UpdateLineBet(keptLineBet, true);

				activated = false;
			}

			private void UpdateLineBet(long amount, bool enforceUIBetOptions)
			{
				updateBetTextAction(amount, enforceUIBetOptions);
			}
		}

		public class SkipPresentHandler
		{
			public Action<bool> setSkipPresentParameterAction;

			#region property
			public bool SkipActivated => skipPresentActivated;
			#endregion

			#region member
			bool skipPresentActivated;
			#endregion

			public void ActiveSkipPresent()
			{
				if (skipPresentActivated) return;

				skipPresentActivated = true;
				setSkipPresentParameterAction(true);
			}

			public void DeactiveSkipPresentChecking()
			{
				if (!skipPresentActivated) return;

				skipPresentActivated = false;
				setSkipPresentParameterAction(false);
			}
		}

		#region
		public enum FreeSpinFlowVariant
		{
			Normal = 0,
			SkipedStarter = 1
		}

		public enum PreFreeSpinCustomActionIdentifier
		{
			SendRequest,
			SetFreeType,
			SetFreeSpinTotalCount
		}

		public enum SlotMachineState
		{
			Idle,
			SpinStarted,
			PresentSpining,
			PresentResult,
			ResultMatured,
			BackLobbyRequested
		}
		#endregion
	}
}
