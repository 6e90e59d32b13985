/*
 * Drives an expandable-wild feature on up to five reels. When a reel shows a wild code on every
 * row, a per-column overlay is switched on and its icon stack is moved into place with LeanTween,
 * and later it is either animated as part of a win or reset. CheckAndActive tests reels against
 * wildSymbol, while CheckAndExpand tests them against code 8031 and then schedules a sound or a
 * drop-in tween. Tween ids are kept so that CancelWildTween, which OnDisable also calls, can
 * cancel pending delayed calls and hide every overlay again. Sound goes through a GameAudioManager
 * found in the scene when there is one, and otherwise through the static SoundManager.
 */
using UnityEngine;
using System;
using ValbeTia.SlotMachine.Sound;
namespace ValbeTia.SlotMachine.Component
{
	public class ExpandableWild_5500 : MonoBehaviour
	{
		[Header ("Properties")]
		public int wildSymbol = 801301;
		public float fixedPositionDelta = 0.6f;
		public float SymbolAnimationDuration = 2.0f;
		[Tooltip ("This is Expandable wild.")]
		[Header ("Expandable Wild")]
		public GameObject[] expandableWildReelObject;
		public GameObject[] expandableWildIconReel1;
		public GameObject[] expandableWildIconReel2;
		public GameObject[] expandableWildIconReel3;
		public GameObject[] expandableWildIconReel4;
		public GameObject[] expandableWildIconReel5;
		public GameObject[] whiteGlow;
		public GameObject[] animatedExpandableWild;
		public bool isBothWay;
		public bool isFixedPosExpand;
		public bool playAnimationBeforeExpend;
		public int rowToExpand;
		public AudioClip showWildSfx;

		int expandableFixedWildTween;
		int row;
		SlotMachineCore currentSlotMachine;
		ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
		int tempExpandableWildTween;

		bool isCheckAndActive;
		int[] isCheckAndActivePos;

		/// <summary>
		/// Caches the row count and sizes isCheckAndActivePos to the column count. A
		/// SlotMachineCore must exist in the scene, because its methods are called without a null
		/// check.
		/// </summary>
		void Awake ()
		{
			currentSlotMachine = GameObject.FindObjectOfType<SlotMachineCore>();
			row = currentSlotMachine.Rows();
			audioManager = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
			isCheckAndActivePos = new int[currentSlotMachine.Cols()];
		}

		void OnDisable()
		{
			CancelWildTween();
		}

		/// <summary>
		/// Resets every icon to local y 0 and z -0.1 while keeping its x. All five arrays are
		/// indexed by reel 1's length, so reels 2 to 5 need at least as many entries. The overlays
		/// are hidden afterwards.
		/// </summary>
		public void Init()
		{
			for(int i = 0; i < expandableWildIconReel1.Length; i++ )
			{
				if(expandableWildIconReel1[i] != null)
				{
					expandableWildIconReel1[i].transform.localPosition = new Vector3(expandableWildIconReel1[i].transform.localPosition.x, 0, - 0.1f);
				}
				if(expandableWildIconReel2[i] != null)
				{
					expandableWildIconReel2[i].transform.localPosition = new Vector3(expandableWildIconReel2[i].transform.localPosition.x, 0, - 0.1f);
				}
				if(expandableWildIconReel3[i] != null)
				{
					expandableWildIconReel3[i].transform.localPosition = new Vector3(expandableWildIconReel3[i].transform.localPosition.x, 0, - 0.1f);
				}
				if(expandableWildIconReel4[i] != null)
				{
					expandableWildIconReel4[i].transform.localPosition = new Vector3(expandableWildIconReel4[i].transform.localPosition.x, 0, - 0.1f);
				}
				if(expandableWildIconReel5[i] != null)
				{
					expandableWildIconReel5[i].transform.localPosition = new Vector3(expandableWildIconReel5[i].transform.localPosition.x, 0, - 0.1f);
				}
			}
			DisableExpandableWildReel();
		}

		public void DisableExpandableWildReel()
		{
			// whiteGlow and animatedExpandableWild are indexed in step with
			// expandableWildReelObject. The glow and the animated sprite are made fully
			// transparent rather than disabled.
			for(int i = 0; i< expandableWildReelObject.Length; i++)
			{
				expandableWildReelObject[i].SetActive(false);
				whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

				// Fixed-position mode idles on the clip named by the bare code; otherwise it idles
				// on the code plus "-Idle", for example "801301-Idle".
				if(isFixedPosExpand)
				{
					animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString());
				}else
				{
					animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");
				}

				animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
			}
		}

		public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
		{
			// Starts true and ANDs in one test per row, so the result is true only if rows 0 to
			// row-1 all hold wildSymbol; with zero rows it is true.
			bool retVal = true;
			for(int i = 0; i < row; i++)
			{
				retVal = retVal &&(slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon == wildSymbol );
			}
			return retVal;
		}

		// 8031 is Expandable
		public bool IsThisExpandableWildReel_8031(GameObject slotReelObject, int reelColumn)
		{
			bool retVal = true;
			for(int i = 0; i < row; i++)
			{
				retVal = retVal &&(slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon == 8031 );
			}
			return retVal;
		}

		public void CheckAndActive(GameObject slotReelObject, int reelColumn)
		{
			// Set before the wild test and never cleared in this class, so it stays true after the
			// first call whatever the reel held.
			isCheckAndActive = true;

			if(IsThisExpandableWildReel(slotReelObject, reelColumn))
			{
				GameObject[] expandableWildReelIcon;
				switch(reelColumn)
				{
				case 0:
					expandableWildReelIcon = expandableWildIconReel1;
					break;
				case 1:
					expandableWildReelIcon = expandableWildIconReel2;
					break;
				case 2:
					expandableWildReelIcon = expandableWildIconReel3;
					break;
				case 3:
					expandableWildReelIcon = expandableWildIconReel4;
					break;
				case 4:
					expandableWildReelIcon = expandableWildIconReel5;
					break;
				default:
					expandableWildReelIcon = null;
					Debug.LogError("Expandable wild not found");
					break;
				}

				// Random.Range with int bounds excludes the upper bound, so Pos falls in 0 to
				// row-1 unless fixed mode replaces it with rowToExpand.
				int Pos = UnityEngine.Random.Range(0, row);
				if(isFixedPosExpand)
				{
					Pos = rowToExpand;
				}

				// Each icon is snapped to y 0 and brought forward to z -0.8, then tweened over 0.5
				// s to y = i * fixedPositionDelta; with the default 0.6, a three-icon stack ends
				// at 0, 0.6 and 1.2.
				for(int i = 0; i < expandableWildReelIcon.Length; i++)
				{
					expandableWildReelIcon[i].transform.localPosition = new Vector3(expandableWildReelIcon[i].transform.localPosition.x, 0 * fixedPositionDelta, -0.8f);
				}
				expandableWildReelObject[reelColumn].SetActive(true);

				for(int i = 0; i < expandableWildReelIcon.Length; i ++)
				{
					LeanTween.moveLocalY(expandableWildReelIcon[i], i * fixedPositionDelta, 0.5f).setEase(LeanTweenType.easeInOutSine);
				}

				isCheckAndActivePos[reelColumn] = Pos;
			}
		}

		public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
		{
			if(!IsThisExpandableWildReel_8031(slotReelObject, reelColumn))
				return;

			// Unlike CheckAndActive, this shows the overlay and starts the 8031 animation
			// immediately, before the icons are positioned.
			expandableWildReelObject[reelColumn].SetActive(true);

			ShowExpandWild(reelColumn);

			GameObject[] expandableWildReelIcon;
			switch(reelColumn)
			{
			case 0:
				expandableWildReelIcon = expandableWildIconReel1;
				break;
			case 1:
				expandableWildReelIcon = expandableWildIconReel2;
				break;
			case 2:
				expandableWildReelIcon = expandableWildIconReel3;
				break;
			case 3:
				expandableWildReelIcon = expandableWildIconReel4;
				break;
			case 4:
				expandableWildReelIcon = expandableWildIconReel5;
				break;
			default:
				expandableWildReelIcon = null;
				Debug.LogError("Expandable wild not found");
				break;
			}
			int randomRow = UnityEngine.Random.Range(0, row);
			if(isFixedPosExpand)
			{
				randomRow = rowToExpand;
			}
			if(isCheckAndActive)
			{
				randomRow = isCheckAndActivePos[reelColumn];
			}
			for(int i = 0; i < expandableWildReelIcon.Length; i++)
			{
				// Icons are parked at y = 2 * fixedPositionDelta (1.2 with the default) before any
				// tween runs.
				expandableWildReelIcon[i].transform.localPosition = new Vector3(expandableWildReelIcon[i].transform.localPosition.x, 2 * fixedPositionDelta, -0.8f);
			}
			if(isFixedPosExpand)
			{
				// Fixed mode only plays the show-wild sound after 1 s, and it stores the tween id
				// so CancelWildTween can cancel it. Without an audio manager it first stops all
				// SFX and then plays only if showWildSfx is assigned.
				expandableFixedWildTween = LeanTween.delayedCall(gameObject, 1.0f,()=>{
					if(audioManager != null)
					{
						PlayShowWildSFX();
					}else
					{
						SoundManager.StopSFX();
						if(showWildSfx != null)
						{
							PlayShowWildSFX();
						}
					}
					
				}).id;
			}else
			{
				// Otherwise, after 3.5 s, each icon drops from the parked height to i *
				// fixedPositionDelta over 2 s with a bounce ease.
				LeanTween.delayedCall(gameObject, 3.5f, ()=>
				{
					for(int i = 0; i < expandableWildReelIcon.Length; i ++ )
					{
						LeanTween.moveLocalY(expandableWildReelIcon[i], i * fixedPositionDelta, 2.0f).setEase(LeanTweenType.easeInBounce);
					}
				});
			}
		}

		public void ShowExpandWild(int reelColumn)
		{
			// The frame child is looked up by name and turned on only when it exists. The clip
			// always uses code 8031, not wildSymbol.
			if(animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
			{
				animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);
			}
			string suffix = "-AnimateExpandable";
			animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(8031.ToString() + suffix);
		}

		void PlaySpriteSheetExpandWild(int reelColumn)
		{
			// Plays only when the spin won something and this column counts as part of the win;
			// otherwise the current animation is left running.
			if(currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
			{
				animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
			}else
			{

			}
		}

		public void PlayExpandingWildWin(int reelColumn)
		{
			ValbeTia.Utils.SpriteUtility helper = new ValbeTia.Utils.SpriteUtility();

			string BaseGameSuffix = "-AnimateExpandable";
			string FreeGameSuffix = "-AnimateExpandable";
			string suffix = string.Empty;

			animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			// Both suffixes are the same string, so free-spin and base modes pick the same
			// "8031-AnimateExpandable" clip. The sprite is made opaque even when no win animation
			// plays.
			if(currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
			{
				suffix = currentSlotMachine.spinManager.enterFreeSpinMode ? FreeGameSuffix : BaseGameSuffix;
				Debug.LogWarning("animatedExpandableWild: " + wildSymbol + suffix);
				animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(8031.ToString() + suffix);
			}else
			{
			}
		}

		public void PlayExpandWildSFX(AudioClip expandWildSfx)
		{
			// With no GameAudioManager found in Awake, the clip goes to the static SoundManager
			// without ducking.
			if(audioManager != null)
			{
				audioManager.ExpandableWildSfx(expandWildSfx);
			}else
			{
				SoundManager.PlaySFX(expandWildSfx, false, 0.0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0.0f, 1.0f);
			}
		}

		private void PlayShowWildSFX()
		{
			if(audioManager != null)
			{
				// With an audio manager the clip comes from that manager's clip set; showWildSfx
				// is used only on the fallback path.
				audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
			}else
			{
				SoundManager.PlaySFX(showWildSfx, false, 0.0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0.0f, 1.0f);
			}
		}

		public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
		{
			float delayTimer = 0.1f;
			// Schedules the swap after 0.1 s and both stores and returns the tween id so it can be
			// cancelled; a second call overwrites the stored id.
			tempExpandableWildTween = LeanTween.delayedCall(gameObject, delayTimer,()=>{

				// Fixed mode hides the optional frame and plays the wildSymbol clip through
				// PlaySpriteSheetExpandWild; otherwise PlayExpandingWildWin plays the 8031 clip.
				if(isFixedPosExpand)
				{
					if(animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
					{
						animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(false);
					}
					PlaySpriteSheetExpandWild(reelColumn);
					Debug.Log("Play enpandable wild animation yo~~~~~~~~~~~~~~~~~~~~~~~~~");
				}else
				{
					PlayExpandingWildWin(reelColumn);
				}
				Debug.Log("Change expandable wild icon...");
			}).id;
			return tempExpandableWildTween;
		}

		private bool IsPartOfWinSequence(int reelIndex)
		{
			bool isPartOfWin = true;
			// A column counts when totalWinOfAKind is at least its index, so with a value of 3,
			// columns 0 to 3 count.
			isPartOfWin = isPartOfWin && (currentSlotMachine.spinManager.slotdata.totalWinOfAKind >= reelIndex);
			if(isBothWay)
			{
				// In both-way mode a column also counts when its mirrored index is within that
				// value; with 5 columns and a value of 3, column 4 mirrors to 0 and counts.
				int reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;
				isPartOfWin = isPartOfWin || (reverseColIndex <= currentSlotMachine.spinManager.slotdata.totalWinOfAKind);
				Debug.Log("currentSlotMachine.spinManager.slotdata.totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind +
				          "\nreverseColIndex: " + reverseColIndex +
				          "\nisPartOfWin: " + isPartOfWin);
			}

			return isPartOfWin;
		}

		public void AnimateIdleWild(int reelColumn)
		{
			animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
		}

		public void CancelWildTween()
		{
			// Stops the expandable-wild sound, cancels the stored win-animation and fixed-mode
			// tweens, and hides every overlay.
			if(audioManager != null)
			{
				audioManager.StopExpandableWildSfx();
			}
			LeanTween.cancel(tempExpandableWildTween);
			DisableExpandableWildReel();
			LeanTween.cancel(expandableFixedWildTween);
		}
	}
}
