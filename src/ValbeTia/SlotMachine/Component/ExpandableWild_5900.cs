/*
 * Shows a full-reel wild on any of five reel columns. A reel counts as wild only when every row
 * shows wildSymbol; its overlay object is then switched on and driven with tk2d sprite clips named
 * after that code. CheckAndActive places the column's icon objects on a random or fixed row.
 * CheckAndExpand plays the expand clip. PlaySymbolAnimation chains LeanTween delayed calls that
 * end in AnimateExpandingWild, which plays a win clip only if the reel is part of the winning run.
 * The two tween-id fields let CancelWildTween, also run from OnDisable, stop the chain and hide
 * every overlay. Awake must run before any check, because it caches the row count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    public class ExpandableWild_5900 : MonoBehaviour
	{
		/// <summary>
		/// Icon code that every row of a reel must hold, and also the prefix of the clip names, for
		/// example "801301-Idle" with the default value.
		/// </summary>
		[Header("Properties")]
		public int wildSymbol = 801301;

		/// <summary>
		/// Overlay objects, one per reel column. DisableExpandableWildReel uses the same index into
		/// whiteGlow and animatedExpandableWild, so those arrays need at least this length.
		/// </summary>
		[Tooltip("This is Expandable wild.")]
		[Header("Expandable Wild")]
		public GameObject[] expandableWildReelObject;
		/// <summary>
		/// Icon objects for each column. Init loops over the length of the reel 1 array and indexes
		/// all five arrays with it, skipping null entries.
		/// </summary>
		public GameObject[] expandableWildIconReel1;
		public GameObject[] expandableWildIconReel2;
		public GameObject[] expandableWildIconReel3;
		public GameObject[] expandableWildIconReel4;
		public GameObject[] expandableWildIconReel5;
		public GameObject[] whiteGlow;
		public GameObject[] animatedExpandableWild;

		/// <summary>
		/// Vertical spacing per row for the placed icons. With the default of 0.6, row 2 puts them
		/// at y = 1.2.
		/// </summary>
		public float fixedPositionDelta = 0.6f;
		/// <summary>
		/// Total delay in PlaySymbolAnimation before the expand step starts. The default of 2.0 is
		/// split into 0.5 s before the "-Animate" clip and 1.5 s after it.
		/// </summary>
		public float SymbolAnimationDuration = 2.0f;

		/// <summary>
		/// When set, IsPartOfWinSequence also counts reels from the right-hand end.
		/// </summary>
		public bool isBothWay;
		/// <summary>
		/// When set, uses rowToExpand instead of a random row, resets to the plain wildSymbol clip
		/// rather than "-Idle", and hides ExpandableFrame before the win clip.
		/// </summary>
		public bool isFixedPosExpand;
        public bool playAnimationBeforeExpend;
		public int rowToExpand;

		public AudioClip expandWildSfx;
        public AudioClip showWildSfx;

        /// <summary>
        /// Holds the id of whichever stage of the PlaySymbolAnimation chain is current. It is
        /// overwritten at each stage so that CancelWildTween cancels the stage still pending.
        /// </summary>
        private int expandableWildTween;
        private int row;
        private SlotMachineCore currentSlotMachine;
        private GameAudioManager audioManager;
        /// <summary>
        /// Holds the id of the 0.1 s tween that AnimateExpandingWild schedules.
        /// </summary>
        private int tempExpandableWildTween;

        private bool isCheckAndActive;
        /// <summary>
        /// Row chosen by CheckAndActive for each column. Awake sizes it to the machine's column
        /// count.
        /// </summary>
        private int[] isCheckAndActivePos;

        /// <summary>
        /// Takes the first SlotMachineCore and GameAudioManager found in the scene. audioManager
        /// may be null, and the sound methods check for that.
        /// </summary>
        private void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        private void OnDisable()
        {
            CancelWildTween();
        }

        /// <summary>
        /// Moves every icon object back to y 0 and z -0.1, keeping its x, then hides all overlays.
        /// </summary>
        public void Init()
		{
			for (int i = 0; i < expandableWildIconReel1.Length; i++)
			{
                if (expandableWildIconReel1[i] != null)
				    expandableWildIconReel1[i].transform.localPosition = new Vector3 (expandableWildIconReel1[i].transform.localPosition.x, 0f, -0.1f); 
                
                if (expandableWildIconReel2[i] != null)
				    expandableWildIconReel2[i].transform.localPosition = new Vector3 (expandableWildIconReel2[i].transform.localPosition.x, 0f, -0.1f);

                if (expandableWildIconReel3[i] != null)
				    expandableWildIconReel3[i].transform.localPosition = new Vector3 (expandableWildIconReel3[i].transform.localPosition.x, 0f, -0.1f);
                
                if (expandableWildIconReel4[i] != null)
				    expandableWildIconReel4[i].transform.localPosition = new Vector3 (expandableWildIconReel4[i].transform.localPosition.x, 0f, -0.1f);

                if (expandableWildIconReel5[i] != null)
				    expandableWildIconReel5[i].transform.localPosition = new Vector3 (expandableWildIconReel5[i].transform.localPosition.x, 0f, -0.1f);
			}
			DisableExpandableWildReel ();
		}

		/// <summary>
		/// For each column, hides the overlay, sets the glow and the animated sprite to alpha 0,
		/// and starts the resting clip so the next reveal begins from a known state.
		/// </summary>
		public void DisableExpandableWildReel()
		{
			for (int i = 0; i < expandableWildReelObject.Length; i++) 
			{
				expandableWildReelObject [i].SetActive (false);
				whiteGlow [i].GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
				if(isFixedPosExpand)
					animatedExpandableWild [i].GetComponent<tk2dSpriteAnimator> ().Play (wildSymbol.ToString() );
				else
					animatedExpandableWild [i].GetComponent<tk2dSpriteAnimator> ().Play (wildSymbol + "-Idle" );
				animatedExpandableWild [i].GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 0f);
			} 
		}

		/// <summary>
		/// Returns true only when every row from 0 to row-1 holds wildSymbol. A single non-wild row
		/// makes the result false.
		/// </summary>
		public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
		{
            bool isThisWildReel = true;

            for (int i = 0; i < row; i++)
            {
                isThisWildReel = isThisWildReel && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon == wildSymbol;
            }

			return isThisWildReel;
		}


		public void CheckAndActive(GameObject slotReelObject, int reelColumn)
		{
            isCheckAndActive = true;

            if (IsThisExpandableWildReel (slotReelObject, reelColumn))
            {
                GameObject[] expandableWildIconReel = null;
                // Only columns 0 to 4 have icon arrays. Any other index logs an error and leaves
                // the array null.
                switch (reelColumn)
                {
                    case 0:
                        expandableWildIconReel = expandableWildIconReel1;
                        break;
                    case 1:
                        expandableWildIconReel = expandableWildIconReel2;
                        break;
                    case 2:
                        expandableWildIconReel = expandableWildIconReel3;
                        break;
                    case 3:
                        expandableWildIconReel = expandableWildIconReel4;
                        break;
                    case 4:
                        expandableWildIconReel = expandableWildIconReel5;
                        break;
                    default:
                        expandableWildIconReel = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // Random.Range with int arguments excludes the upper bound. With 3 rows this gives
                // 0, 1 or 2, and row 2 moves the icons to y 1.2 and z -0.8, in front of the -0.1
                // set by Init.
                int randomRow = Random.Range(0, row);
                if (isFixedPosExpand)
                    randomRow = rowToExpand;

                for (int i = 0; i < expandableWildIconReel.Length; i++)
				    expandableWildIconReel[i].transform.localPosition = new Vector3 (expandableWildIconReel[i].transform.localPosition.x, randomRow * fixedPositionDelta, -0.8f);

                expandableWildReelObject[reelColumn].SetActive (true);
                isCheckAndActivePos[reelColumn] = randomRow;
            }
		}

        /// <summary>
        /// Unlike CheckAndActive, this leaves the icons where they are and goes straight to the
        /// expand clip.
        /// </summary>
        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
		{
			if (!IsThisExpandableWildReel (slotReelObject, reelColumn))
				return;

            expandableWildReelObject[reelColumn].SetActive(true);
            ShowExpandWild(reelColumn);
        }

        /// <summary>
        /// After 0.5 s, plays "-Animate" on every given icon. After a further
        /// SymbolAnimationDuration - 0.5 s, it calls AnimateExpandingWild, whose own 0.1 s delay
        /// gives 2.1 s in total with the defaults.
        /// </summary>
        public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
        {
            expandableWildTween = LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                for (int i = 0; i < expandableWildReelIcon.Length; i++)
                {
                    expandableWildReelIcon[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Animate");
                }

                expandableWildTween = LeanTween.delayedCall(gameObject, SymbolAnimationDuration - 0.5f, () =>
                {
                    expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
                }).id;

            }).id;
        }

        /// <summary>
        /// Shows the optional ExpandableFrame child, makes the sprite opaque, and picks the clip by
        /// mode, for example "801301-FS-AnimateExpandable" during free spins.
        /// </summary>
        public void ShowExpandWild(int reelColumn)
        {
            if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);

            string expandableAnimationSuffix = string.Empty;

            if (currentSlotMachine.spinManager.enterFreeSpinMode)
                expandableAnimationSuffix = "-FS-AnimateExpandable";
            else
                expandableAnimationSuffix = "-AnimateExpandable";

            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + expandableAnimationSuffix);
        }

        /// <summary>
        /// Plays the normal expand clip only when the spin paid something and this reel is in the
        /// winning run. Otherwise the current clip keeps playing.
        /// </summary>
        private void PlaySpriteSheetExpandWild(int reelColumn)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
        }

        /// <summary>
        /// Always makes the sprite opaque. Under the same win condition, it then plays the
        /// free-spin or normal expand clip.
        /// </summary>
        public void PlayExpandingWildWin(int reelColumn)
        {
            SpriteUtility spriteUtility = new SpriteUtility();
            string expandableAnimationSuffix = "-FS-AnimateExpandable";
            string animationSuffix = "-AnimateExpandable";
            string animationName = string.Empty;

            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                animationName = currentSlotMachine.spinManager.enterFreeSpinMode ? expandableAnimationSuffix : animationSuffix;
				Debug.LogWarning ("animatedExpandableWild: " + wildSymbol + animationName);
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + animationName);
            }
        }

        public void PlayExpandWildSFX()
        {
            if (audioManager != null)
                audioManager.ExpandableWildSfx(expandWildSfx);
            else
                SoundManager.PlaySFX(expandWildSfx);
        }

        /// <summary>
        /// With an audio manager present, the clip comes from that manager's clip set rather than
        /// from showWildSfx.
        /// </summary>
        private void PlayShowWildSFX()
        {
            if (audioManager != null)
                audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
            else
                SoundManager.PlaySFX(showWildSfx);
        }

        /// <summary>
        /// Schedules the win step 0.1 s later. The id is stored in tempExpandableWildTween and also
        /// returned, so the caller can keep it.
        /// </summary>
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            float delayTime = 0.1f;

            tempExpandableWildTween = LeanTween.delayedCall(gameObject, delayTime, () =>
            {
                if (isFixedPosExpand)
                {
					if (animatedExpandableWild [reelColumn].transform.Find ("ExpandableFrame") != null)
						animatedExpandableWild [reelColumn].transform.Find ("ExpandableFrame").gameObject.SetActive (false);
                    
                    PlaySpriteSheetExpandWild(reelColumn);
                    Debug.Log("Play enpandable wild animation yo~~~~~~~~~~~~~~~~~~~~~~~~~");
                }
                else
                {
                    PlayExpandingWildWin(reelColumn);
                }

                Debug.Log("Change expandable wild icon...");
                
            }).id;

            return tempExpandableWildTween;
        }

        /// <summary>
        /// Counts a reel as part of the win when its index is at most totalWinOfAKind. In both-way
        /// mode, it also counts the reel when its index measured from the right is at most that
        /// value. With 5 columns and totalWinOfAKind 3, reel 4 fails from the left (3 &gt;= 4 is
        /// false) but passes from the right (5-1-4 = 0 &lt;= 3).
        /// </summary>
        private bool IsPartOfWinSequence(int reelIndex)
        {
            bool isPartOfWin = true;
            isPartOfWin = isPartOfWin && currentSlotMachine.spinManager.slotdata.totalWinOfAKind >= reelIndex;

            if (isBothWay)
            {
                int reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;
                isPartOfWin = isPartOfWin || reverseColIndex <= currentSlotMachine.spinManager.slotdata.totalWinOfAKind;
                Debug.Log("totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "\nreverseColIndex: " + reverseColIndex + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin; 
        }

        /// <summary>
        /// Restarts the normal expand clip from its first frame, whatever the fixed-position or
        /// free-spin mode.
        /// </summary>
        public void PlayWinWildAnimation(int reelColumn)
        {
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
        }

        /// <summary>
        /// Let the idle animation at 0 frame run.
        /// </summary>
        public void AnimateIdleWild(int reelColumn)
        {
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        }

		/// <summary>
		/// Stops the wild sound only when an audio manager was found. It then cancels both stored
		/// tweens and resets the overlays.
		/// </summary>
		public void CancelWildTween()
		{
			if (audioManager != null)
				audioManager.StopExpandableWildSfx ();

			LeanTween.cancel (tempExpandableWildTween);
			DisableExpandableWildReel ();
			LeanTween.cancel (expandableWildTween);
		}
    }
}
