/*
 * Extends ReelSpinManager for the frozen-reel game. It pulls extra fields from the server JSON
 * (free spin type, rebate amount, jackpot type and amount) before handing the data to the base
 * class. ResultPresentation is a coroutine that takes one branch: the jackpot presentation,
 * otherwise win lines when coins were won, otherwise it finishes at once. The non-jackpot branches
 * end in OnFinishPlayWinLineAnimation, directly or through PlayWinLineAnimation; the jackpot
 * branch passes it to OnJackpotEvent subscribers as their finish callback. jackpotType is set for
 * each spin and reset to -1, meaning no jackpot, by ResetSpinStatus.
 */
using System;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using BriveMex;
using System.Collections;
using ValbeTia.SlotMachine.Utility;
using SM_PirateBIGWILD;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Binary.Websocket;
using SimpleJSON;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
	public class FrozenReelSpinManager:ReelSpinManager
	{
		/// <summary>
		/// ResultPresentation passes OnFinishPlayWinLineAnimation as onFinishedAction, so a jackpot
		/// spin only completes if the subscriber calls it.
		/// </summary>
		public delegate void JackpotAction (int _jackpotType, long jackpotWinAmount, Action onFinishedAction = null);
		/// <summary>
		/// The jackpot presentation branch runs only when this static event has at least one
		/// subscriber.
		/// </summary>
		public static event JackpotAction OnJackpotEvent;

		/// <summary>
		/// Added to SwapToWildIcon's wait, on top of a further 2 seconds.
		/// </summary>
		public const float WILD_REPLACEMENT_START_DELAY = 3f;

		/// <summary>
		/// -1 means no jackpot; every jackpot check also requires slotdata.jackpotAmount &gt; 0.
		/// </summary>
		private int jackpotType = -1;
		private int freespinType;
		/// <summary>
		/// Parsed as a double and truncated to long, so 12.9 becomes 12. A value above zero
		/// switches on the rebate presentation.
		/// </summary>
		private long rebateAmount;
		private long jackpotAmount;

		public GameObject featureIcon;
		public GameObject multiplierYetiPrefab;
		public GameObject reelDarkBG;
		public AudioClip extraWildSfx;
		public AudioClip rebateCoinSfx;

		private SpriteUtility spriteUtil = new SpriteUtility ();
		private SpinManager spinManager;
		private Vector3 defaultFeaturedIconPos = new Vector3();

		/// <summary>
		/// Stores featureIcon's starting local position before anything moves it, so each jackpot
		/// places the icon relative to that base. featureIcon and reelDarkBG must be assigned, or
		/// Awake throws.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			defaultFeaturedIconPos = featureIcon.transform.localPosition;
			spinManager = FindObjectOfType<SpinManager>();
			DisableDarkReelBG ();
		}

		public override void ResetSpinStatus ()
		{
			jackpotType = -1;
			base.ResetSpinStatus();
		}

		/// <summary>
		/// FreeType is stored before the base processing and is read later to choose the wild swap
		/// or the multiplier.
		/// </summary>
		public override void ProcessServerFreeSpinData(string rawJsonData)
		{
			JSONNode SNinfo = JSON.Parse(rawJsonData);
			freespinType = SNinfo["FreeType"].AsInt;
			base.ProcessServerFreeSpinData(rawJsonData);
		}

		public override void ProcessServerSpinData(string rawJsonData)
		{	
			((SlotMachineFrozen)currentSlotMachine).ClearFeaturedIconDictionary();
			JSONNode SNinfo = JSON.Parse(rawJsonData);
			rebateAmount = (long)SNinfo["RebateAmount"].AsDouble;
			jackpotAmount = 0;
			jackpotType = SNinfo["Jackpot"]["Type"].AsInt;
			jackpotAmount = (long)SNinfo["Jackpot"]["Amount"].AsDouble;
			// Jackpot values are copied into slotdata before base.ProcessServerSpinData, so the
			// later display and presentation checks see them.
			slotdata.jackpotType = jackpotType;
			slotdata.jackpotAmount = jackpotAmount;
			base.ProcessServerSpinData(rawJsonData);
		}

		/// <summary>
		/// While a jackpot is pending, the shown total win leaves it out. For example, a totalWin
		/// of 1500 with a jackpot of 1000 is shown as 500. The full amount is dispatched later by
		/// OnFinishPlayWinLineAnimation.
		/// </summary>
		public override void DispatchUpdateDisplayEvent ()
		{
			SlotData updateSlotData = slotdata.CopyFromDataManager(ValbeTiaGameManager.Instance);
			if (jackpotType != -1 && slotdata.jackpotAmount > 0 )
			{
				updateSlotData.totalWin = updateSlotData.totalWin - jackpotAmount;
			}
			SlotMachineEvent.DoUpdateDisplay(updateSlotData);
			// The top bar is updated only when its manager instance exists.
			if (SM_TopUIBarManager.Instance != null)
			{
				SM_TopUIBarManager.Instance.TopInfoIntegration(updateSlotData.username, updateSlotData.totalCoins);
			}
		}

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			currentSpinType = spinType;
			// For free spins, the type event (a wild swap for types 1 and 2) runs to completion
			// and the free spin display is refreshed before any win presentation.
			if (spinType == SpinManager.Type.FreeSpin)
			{
				yield return StartCoroutine (RunFreeSpinTypeEvent (freespinType));
				SlotMachineEvent.DoUpdateFreeSpinDisplay (slotdata);
			}
			if (slotdata.freeSpinTotalCount > 0)
			{
				SlotMachineEvent.DoInputDisabled (true);
			}
			if (OnJackpotEvent != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				SoundManager.PlaySFX (SM_AudioManager.Instance.customJackpotSound [3], true);
				Handheld.Vibrate ();
				yield return new WaitForSeconds (2.5f);
				SoundManager.StopSFX ();
				SM_AudioManager.Instance.JackpotIconSfx();
				SlotMachineEvent.DoJackpotEvent (true);
				Vector3 tempPos = defaultFeaturedIconPos;
				// Finds the row of icon code 5 on the middle reel. Row 0 raises the icon by 0.35,
				// row 1 keeps the base position, and any other result, including -1 when not
				// found, lowers it by 0.35.
				var iconPos = FindMiddleIconPositionForJackpotAndFreeSpin(5);
				if (iconPos == 0)
				{
					tempPos = new Vector3 (defaultFeaturedIconPos.x, defaultFeaturedIconPos.y + 0.35f, defaultFeaturedIconPos.z);
				}else if (iconPos == 1)
				{
					tempPos = new Vector3 (defaultFeaturedIconPos.x, defaultFeaturedIconPos.y, defaultFeaturedIconPos.z);
				}else{
					tempPos = new Vector3 (defaultFeaturedIconPos.x, defaultFeaturedIconPos.y - 0.35f, defaultFeaturedIconPos.z);
				}
				featureIcon.transform.localPosition = tempPos;
				featureIcon.GetComponent<tk2dSpriteAnimator> ().Play ("5");
				// The coroutine does not wait for this tween. It ends after scheduling it, and the
				// jackpot flow continues in the callbacks.
				LeanTween.scale (featureIcon, Vector3.one, 0.5f).setOnComplete (() => {
					featureIcon.GetComponent<tk2dSpriteAnimator> ().Play ("5-Animate");
					// AnimationCompleted is assigned, not added to, and is cleared after firing so
					// a later completion cannot raise the jackpot event again.
					featureIcon.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = (arg1, arg2) => {
						featureIcon.transform.localScale = Vector3.zero;
						featureIcon.GetComponent<tk2dSpriteAnimator> ().StopAndResetFrame ();
						OnJackpotEvent (jackpotType, jackpotAmount, OnFinishPlayWinLineAnimation);
						featureIcon.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;
					};
				});
			}else if (totalCoinsWin > 0)
			{ 
				Debug.Log("<color=orange>there is a WinLine v(^_^) </color>");
				DisableDarkReelBG (true);
				// ShowAllWinLines returns its own duration, which is added to the slot machine's
				// win-line wait before the next step.
				float waitTime = reelsLineManager.ShowAllWinLines(winningLineList);
				SlotMachineEvent.DoWinning(slotdata);
				SM_AudioManager.Instance.WinLineSfx();
				yield return new WaitForSeconds(currentSlotMachine.WinlineWaitTime(currentMode, slotdata.multiplier) + waitTime);

				// The multiplier is shown for free spin types 3 and 4, or under the multiplier
				// debug flag. Because the next check is an else-if, a big win is not shown in that
				// case.
				if (testDebug_ == DEBUG.MULTIPLIER || (currentMode == SlotMachineCore.GameMode.FREE_SPIN && (freespinType == 3 || freespinType == 4)))
				{
					float totalTimeTaken = ShowingMultiplier (freespinType);
					yield return new WaitForSeconds (totalTimeTaken + 0.5f);
				}
				else if(IsBigWin(currentMode, totalCoinsWin))
				{
					Debug.Log ("BIG WIN");
					inBigWin = true;
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent (true);
					currentSlotMachine.ShowBigWin ();
				}

				// Every reel and each of its 3 rows is scanned for icon code 2. wait keeps the
				// value from the last icon found; RebateAnimation returns 2.2 for each matching
				// icon.
				if (rebateAmount > 0)
				{
					float wait = 0;
					for(int columnIndex = 0; columnIndex < slotReelsObject.Length; columnIndex++)
					{
						for(int rowIndex = 0; rowIndex < 3; rowIndex++)
						{
							var iconManager = slotReelsObject[columnIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
							if(iconManager.Icon == 2)
							{
								wait = RebateAnimation (iconManager);
							}
						}
					}
					SoundManager.PlaySFX (rebateCoinSfx);
					yield return new WaitForSeconds (wait);
					// The looping win-line animation plays only for a regular spin with win lines,
					// no re-spin left and no auto spin. The spin button is shown early only in
					// normal mode with no free spins.
					if(slotdata.winLineCount > 0 && spinType == SpinManager.Type.Regular && reSpin <= 0 && !IsAutoSpinAvailable())
					{
						if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
						{
							SM_PlayControllerManager.ShowSpinButton (REEL_WAIT_TIME);
						}
						((FrozenReelSpinManager)spinManager).ClearAllOtherIconAnimation();
						PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
					}else{
						OnFinishPlayWinLineAnimation();
					}
				}else if(spinType == SpinManager.Type.Regular && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton (REEL_WAIT_TIME);
					}
					((FrozenReelSpinManager)spinManager).ClearAllOtherIconAnimation();
					PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
				}else{
					OnFinishPlayWinLineAnimation();
				}
			}
			else{
				OnFinishPlayWinLineAnimation();
			}
		}

		/// <summary>
		/// After the base finish, a jackpot spin dispatches the base display update, whose total
		/// win is not reduced by the jackpot, unlike this class's override.
		/// </summary>
		protected override void OnFinishPlayWinLineAnimation()
		{
			base.OnFinishPlayWinLineAnimation ();
			if (jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				base.DispatchUpdateDisplayEvent ();
			}
		}

		public override void StartSpining(int autoSpinCount = 0, bool updateAutoSpinCount = true)
		{
			// The dark background is hidden before each spin so the win-line dimming does not
			// carry into the next spin.
			DisableDarkReelBG ();
			base.StartSpining(autoSpinCount, updateAutoSpinCount);
		}

		public override void ContinueNextFreeSpin()
		{
			DisableDarkReelBG ();
			base.ContinueNextFreeSpin ();
		}

		/// <summary>
		/// The climax plays only when not entering free spin mode, with at least 2 jackpot or
		/// free-spin icons, on reel index 3, and with lastReelClimax enabled. The event is raised
		/// before true is returned.
		/// </summary>
		protected override  bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon,int totalJackpotIcon, int reelIndex)
		{
			Debug.Log ("totalJackpotIcon at frozen override function: " + totalJackpotIcon);
			if (!enterFreeSpinMode)
			{
				if (totalJackpotIcon >= 2 || totalFreeSpinIcon >= 2)
				{
					if (reelIndex == 3 && currentSlotMachine.customOption.lastReelClimax)
					{
						SlotMachineEvent.DoReelClimaxEvent ();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Passing true shows the dark background; passing false, or nothing, hides it.
		/// </summary>
		public void DisableDarkReelBG (bool active = false)
		{
			if (active)
			{
				reelDarkBG.SetActive (true);
			}
			else
			{
				reelDarkBG.SetActive (false);
			}
		}

		/// <summary>
		/// Per column, the column animation and the replacement play at most once, on the first row
		/// holding icon code 4. The wait is always 3 + 2 = 5 seconds, however many columns match.
		/// </summary>
		private IEnumerator SwapToWildIcon()
		{
			SoundManager.PlaySFX (extraWildSfx);
			float totalTime = 0;
			for (int columnIndex = 0; columnIndex < slotReelsObject.Length; columnIndex++)
			{
				bool hasPlayAnimationOnColumn = false;
				for (int rowIndex = 0; rowIndex < 3; rowIndex++)
				{
					var iconManager = slotReelsObject[columnIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
					if(iconManager.Icon == 4 && hasPlayAnimationOnColumn == false)
					{
						// Each reel needs a child named Slot400WildReplace; otherwise Find returns
						// null and this line throws.
						GameObject columnAnimation = slotReelsObject[columnIndex].transform.Find("Slot400WildReplace").gameObject;
						columnAnimation.SetActive (true);
						tk2dSpriteAnimator animator = columnAnimation.GetComponent<tk2dSpriteAnimator>();
						animator.Play ();
						animator.AnimationCompleted = (arg1, arg2) =>
						{
							animator.StopAndResetFrame ();
							columnAnimation.SetActive (false);
							animator.AnimationCompleted = null;
						};
						PlayReplacementAnimation (iconManager);
						hasPlayAnimationOnColumn = true;
					}
				}
			}
			totalTime += WILD_REPLACEMENT_START_DELAY;
			totalTime += 2;
			Debug.Log("total time to wait for SwapToWildIcon: " + totalTime);
			yield return new WaitForSeconds (totalTime);
		}

		/// <summary>
		/// Instantiates a new multiplier prefab on each call and returns the duration reported by
		/// its Show, or 0 when no multiplier is shown.
		/// </summary>
		private float ShowingMultiplier (int freeSpinType)
		{
			if (freespinType == 3)
			{	
				GameObject multiplierYetiPrefabObj = Instantiate (multiplierYetiPrefab);
				Room400Multiplier room400Multiplier = multiplierYetiPrefabObj.GetComponent<Room400Multiplier> ();
				return room400Multiplier.Show (Room400Multiplier.MultiplierType.x2);
			}
			else if (freespinType == 4)
			{
				GameObject multiplierYetiPrefabObj = Instantiate (multiplierYetiPrefab);
				Room400Multiplier room400Multiplier = multiplierYetiPrefabObj.GetComponent<Room400Multiplier> ();
				return room400Multiplier.Show (Room400Multiplier.MultiplierType.x3);
			}
			return 0;
		}

		/// <summary>
		/// Fades the background and ice frame in over 1 second, then the glow over 1 second, then
		/// hides all three and plays the icon's "1-Animate" clip. The added 2 seconds and the first
		/// second are counted before return; the nested callbacks run later.
		/// </summary>
		private float PlayReplacementAnimation(SlotIconManager slotIcon)
		{
			float totalTime = 0;
			if (slotIcon.Icon == 4)
			{
				Debug.Log ("we animated the replacement of the symbol-4 with Wild Icon");
				GameObject background = slotIcon.gameObject.transform.Find ("CubeBackground").gameObject;
				GameObject iceframe = slotIcon.gameObject.transform.Find ("IceFrame").gameObject;
				GameObject whiteGlow = slotIcon.gameObject.transform.Find ("WhiteGlowSquare").gameObject;
				spriteUtil.SetTransparency (background.GetComponent<SpriteRenderer> (), 0, 0, null);
				spriteUtil.SetTransparency (iceframe.GetComponent<SpriteRenderer> (), 0, 0, null);
				spriteUtil.SetTransparency (whiteGlow.GetComponent<SpriteRenderer> (), 0, 0, null);
				background.SetActive (true);
				iceframe.SetActive (true);
				whiteGlow.SetActive (true);
				float animationTime = 1;
				spriteUtil.SetTransparency (background.GetComponent<SpriteRenderer> (), 1, animationTime, null);
				spriteUtil.SetTransparency (iceframe.GetComponent<SpriteRenderer> (), 1, animationTime, null);
				totalTime += animationTime;
				LeanTween.delayedCall (gameObject, animationTime, () => {
					spriteUtil.SetTransparency (whiteGlow.GetComponent<SpriteRenderer> (), 1, animationTime, null);
					totalTime += animationTime;
					LeanTween.delayedCall(gameObject, animationTime, () =>{
						background.SetActive (false);
						iceframe.SetActive (false);
						whiteGlow.SetActive (false);
						slotIcon.gameObject.GetComponent<tk2dSpriteAnimator> ().Play (1 + "-Animate");

					});
				});
			}
			totalTime +=  2;
			return totalTime;
		}

		private IEnumerator RunFreeSpinTypeEvent (int type)
		{
			// The 1 second wait happens for every free spin type. Types other than 1 and 2 then
			// yield a single frame.
			yield return new WaitForSeconds (1f);
			switch (type)
			{
			case 1:
			case 2:
				Debug.Log ("<color=orange>FreeSpinType:" + type + " Wild!</color>");
				yield return StartCoroutine (SwapToWildIcon());
				break;
			default:
				yield return null;
				break;
			}
		}


		/// <summary>
		/// Shrinks the icon to half size over 0.5 seconds, then fades in the glow over 0.7 seconds
		/// while it bounces back to full size. At 1.2 seconds the coin flip plays and the glow
		/// hides. Returns 0.5 + 0.7 + 1 = 2.2.
		/// </summary>
		private float RebateAnimation(SlotIconManager slotIcon)
		{
			float totalTime = 0;
			if (slotIcon.Icon == 2)
			{
				GameObject whiteGlow = slotIcon.gameObject.transform.Find ("WhiteGlowSquare").gameObject;
				spriteUtil.SetTransparency (whiteGlow.GetComponent<SpriteRenderer> (), 0, 0, null);
				whiteGlow.SetActive (true);
				LeanTween.scale (slotIcon.gameObject, new Vector3 (0.5f, 0.5f, 0.5f), 0.5f).setOnComplete(() => {
					spriteUtil.SetTransparency (whiteGlow.GetComponent<SpriteRenderer> (), 1, 0.7f, null);
					slotIcon.AnimateRebateIcon ();
					LeanTween.scale (slotIcon.gameObject, new Vector3 (1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
				});
				totalTime = 0.5f + 0.7f;
				LeanTween.delayedCall (gameObject, totalTime, () => {
					// Perform the Rebate Coins Animation
					GameObject rebateCoin = slotIcon.gameObject.transform.Find("RebateCoin").gameObject;
					rebateCoin.GetComponent<tk2dSpriteAnimator>().Play("RebateCoinFlip");
					rebateCoin.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (arg1, arg2) =>{
						rebateCoin.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
						rebateCoin.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
					};
					whiteGlow.SetActive (false);
				});
			}
			totalTime++;
			return totalTime;
		}

		/// <summary>
		/// Only icons that have both a CubeBackground and an IceFrame child are reset; the others
		/// are left as they are.
		/// </summary>
		public void ClearAllOtherIconAnimation()
		{
			for(int columnIndex = 0; columnIndex < slotReelsObject.Length; columnIndex++)
			{
				for(int rowIndex = 0; rowIndex < 3; rowIndex++)
				{
					var iconManager = slotReelsObject[columnIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
					var rebateBG = iconManager.transform.Find("CubeBackground");
					var iceframe = iconManager.transform.Find("IceFrame");
					if(rebateBG != null && iceframe != null)
					{
						iconManager.ResetPosition ();
						rebateBG.gameObject.SetActive(false);
						iceframe.gameObject.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Checks only column 2, rows 0 to 2, and returns the first matching row only when the code
		/// is 5 or 2. For example, code 5 on row 1 returns 1; any other code, or no match, returns
		/// -1.
		/// </summary>
		public int FindMiddleIconPositionForJackpotAndFreeSpin(int iconCode)
		{
			int columnIndex = 2;

			for(int rowIndex = 0; rowIndex < 3; rowIndex++)
			{
				var iconManager = slotReelsObject[columnIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
				if(iconManager.Icon == iconCode)
				{	
					if (iconManager.Icon == 5 || iconManager.Icon == 2)
					{
						return rowIndex;
					}
				}
			}
			return -1;
		}
	}
}
