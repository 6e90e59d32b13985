/*
 * Shows the expandable-wild effect for each reel of a slot machine. When a reel stops,
 * CheckAndActive or CheckAndExpand checks whether every row of that reel holds wildSymbol, and if
 * so turns on that column's overlay. CheckAndActive also places the column's wild icons at a
 * random or fixed row. PlaySymbolAnimation and AnimateExpandingWild chain LeanTween delayed calls
 * that switch tk2d animation clips. The win clip plays only when the spin's totalWin is positive
 * and the reel falls inside the winning span. Tween ids are kept in fields so CancelWildTween,
 * also called from OnDisable, can cancel them and reset the overlays. Awake must run first,
 * because it caches the slot machine, its row count and the per-column array.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    public class ExpandableWild_5400 : MonoBehaviour
    {
        [Header("Properties")]
        public int wildSymbol = 801301;
        [Header("Expandable Wild")]
        [Tooltip("This is Expandable wild.")]
        public GameObject[] expandableWildReelObject;
        /// <summary>
        /// These five arrays map to reel columns 0 to 4 in CheckAndActive. Init loops over the
        /// length of the first one, so the other four must be at least that long.
        /// </summary>
        public GameObject[] expandableWildIconReel1;
        public GameObject[] expandableWildIconReel2;
        public GameObject[] expandableWildIconReel3;
        public GameObject[] expandableWildIconReel4;
        public GameObject[] expandableWildIconReel5;
        public GameObject[] whiteGlow;

        public GameObject[] animatedExpandableWild;
        public bool isBothWay = false;
        /// <summary>
        /// When true, the icons go to rowToExpand instead of a random row, the resting clip is the
        /// bare wildSymbol name instead of "-Idle", and AnimateExpandingWild takes the sprite-sheet
        /// path.
        /// </summary>
        public bool isFixedPosExpand = false;
        public bool playAnimationBeforeExpend = false;
        public int rowToExpand = 0;
        /// <summary>
        /// This is the local y step per row: row 2 gives y = 2 × 0.6 = 1.2.
        /// </summary>
        public float fixedPositionDelta = 0.6f;
        /// <summary>
        /// This is the total wait in PlaySymbolAnimation before AnimateExpandingWild starts: 0.5 s
        /// and then Duration − 0.5 s. With 2 that is 0.5 + 1.5 = 2 s, plus AnimateExpandingWild's
        /// own 0.1 s delay.
        /// </summary>
        public float SymbolAnimationDuration = 2f;
        public AudioClip expandWildSfx;
        public AudioClip showWildSfx;

        /// <summary>
        /// Holds the id of whichever tween in the PlaySymbolAnimation chain is pending, so
        /// CancelWildTween can stop it.
        /// </summary>
        int expandableWildTween;
        int row;
        SlotMachineCore currentSlotMachine;
        GameAudioManager audioManager;

        void Awake()
        {

            currentSlotMachine = GameObject.FindObjectOfType<SlotMachineCore>();


            // The row count is read once here. IsThisExpandableWildReel and the random row choice
            // both depend on it.
            row = currentSlotMachine.Rows();

            audioManager = FindObjectOfType<GameAudioManager>();
            // One entry per reel column. Each holds the row CheckAndActive last chose for that
            // column.
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];


        }

        void OnDisable()
        {
            CancelWildTween();
        }

        public void Init()
        {

            // Sets each icon's local y to 0 and z to −0.1 and keeps its x. This undoes the
            // placement made in CheckAndActive.
            for (int i = 0; i < expandableWildIconReel1.Length; i++)
            {
                if (this.expandableWildIconReel1[i] != null)
                    this.expandableWildIconReel1[i].transform.localPosition = new Vector3(this.expandableWildIconReel1[i].transform.localPosition.x, 0, -0.1f);
                if (this.expandableWildIconReel2[i] != null)
                    this.expandableWildIconReel2[i].transform.localPosition = new Vector3(this.expandableWildIconReel2[i].transform.localPosition.x, 0, -0.1f);
                if (this.expandableWildIconReel3[i] != null)
                    this.expandableWildIconReel3[i].transform.localPosition = new Vector3(this.expandableWildIconReel3[i].transform.localPosition.x, 0, -0.1f);
                if (this.expandableWildIconReel4[i] != null)
                    this.expandableWildIconReel4[i].transform.localPosition = new Vector3(this.expandableWildIconReel4[i].transform.localPosition.x, 0, -0.1f);
                if (this.expandableWildIconReel5[i] != null)
                    this.expandableWildIconReel5[i].transform.localPosition = new Vector3(this.expandableWildIconReel5[i].transform.localPosition.x, 0, -0.1f);
            }
            DisableExpandableWildReel();
        }

        public void DisableExpandableWildReel()
        {

            // For each column: hide the overlay, make the glow and the animated wild fully
            // transparent, and set the animated wild to its resting clip, so the next show starts
            // from a known state.
            for (int i = 0; i < expandableWildReelObject.Length; i++)
            {
                expandableWildReelObject[i].SetActive(false);
                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

                if (isFixedPosExpand)
                {
                    this.animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString());
                }
                else
                {
                    this.animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");
                }

                this.animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
        }

        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {

            bool isExpandableWildReel = true;

            for (int row = 0; row < this.row; row++)
            {

                // AND across all rows: one non-wild cell makes the result false. The icon is read
                // through the ReelManager on slotReelObject.
                isExpandableWildReel = isExpandableWildReel && (slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).Icon == wildSymbol);
            }

            return isExpandableWildReel;
        }

        bool isCheckAndActive = false;
        int[] isCheckAndActivePos;

        public void CheckAndActive(GameObject slotReelObject, int reelColumn)
        {
            // Set on every call, before the reel is checked.
            isCheckAndActive = true;
            if (IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                GameObject[] expandWildIcon;
                // Only columns 0 to 4 have icon arrays; any other column logs an error.
                switch (reelColumn)
                {
                    case 0:
                        expandWildIcon = this.expandableWildIconReel1;
                        break;
                    case 1:
                        expandWildIcon = this.expandableWildIconReel2;
                        break;
                    case 2:
                        expandWildIcon = this.expandableWildIconReel3;
                        break;
                    case 3:
                        expandWildIcon = this.expandableWildIconReel4;
                        break;
                    case 4:
                        expandWildIcon = this.expandableWildIconReel5;
                        break;
                    default:
                        expandWildIcon = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // The int overload of Random.Range excludes its maximum, so with 4 rows this gives
                // 0 to 3.
                int randomRow = UnityEngine.Random.Range(0, row);
                if (isFixedPosExpand)
                {
                    randomRow = this.rowToExpand;
                }
                for (int i = 0; i < expandWildIcon.Length; i++)
                {
                    // Example: row 3 with a delta of 0.6 puts the icon at y = 1.8. The z of −0.8
                    // brings it in front of the −0.1 that Init sets.
                    expandWildIcon[i].transform.localPosition = new Vector3(expandWildIcon[i].transform.localPosition.x, randomRow * fixedPositionDelta, -0.8f); // posZ -0.8f
                }

                this.expandableWildReelObject[reelColumn].SetActive(true);

                isCheckAndActivePos[reelColumn] = randomRow;
            }
        }

        /// <summary>
        /// Unlike CheckAndActive, this does not move the icons. It only shows the overlay and
        /// starts the expand clip.
        /// </summary>
        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                return;
            }

            this.expandableWildReelObject[reelColumn].SetActive(true);

            ShowExpandWild(reelColumn);
        }

        public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
        {

            // The first call waits 0.5 s, then starts the "-Animate" clip on each icon. It then
            // schedules AnimateExpandingWild. Each step overwrites expandableWildTween, so the
            // field always holds the id of the step that is still pending.
            this.expandableWildTween = LeanTween.delayedCall(base.gameObject, 0.5f, () =>
            {
                for (int i = 0; i < expandableWildReelIcon.Length; i++)
                {
                    expandableWildReelIcon[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Animate");
                }

                this.expandableWildTween = LeanTween.delayedCall(this.gameObject, this.SymbolAnimationDuration - 0.5f, () =>
                {
                    this.expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
                }).id;
            }).id;
        }

        public void ShowExpandWild(int reelColumn)
        {
            // The "ExpandableFrame" child is optional and is shown only when it exists.
            if (this.animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                this.animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);

            string s = string.Empty;
            // During free spins the "-FS-" clip variant is used.
            if (currentSlotMachine.spinManager.enterFreeSpinMode)
                s = "-FS-AnimateExpandable";
            else
                s = "-AnimateExpandable";

            // Alpha goes back to 1, undoing the transparency set by DisableExpandableWildReel.
            this.animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            this.animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + s);

        }

        private void PlaySpriteSheetExpandWild(int reelColumn)
        {
            // This path always plays the normal clip, even during free spins, and does nothing
            // unless the spin won and this reel is in the winning span.
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                this.animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
            }


        }

        public void PlayExpandingWildWin(int reelColumn)
        {
            SpriteUtility spriteUtility = new SpriteUtility();

            string FSExpandable = "-FS-AnimateExpandable";
            string expandable = "-AnimateExpandable";
            string temp = string.Empty;

            // The wild becomes visible even when there is no win; only the clip change depends on
            // the win check.
            this.animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                temp = currentSlotMachine.spinManager.enterFreeSpinMode ? FSExpandable : expandable;
                Debug.LogWarning("animatedExpandableWild: " + wildSymbol + temp);
                this.animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + temp);
            }
        }

        public void PlayExpandWildSFX()
        {
            // When no GameAudioManager was found in Awake, the clip goes through the static
            // SoundManager instead.
            if (this.audioManager != null)
            {
                this.audioManager.ExpandableWildSfx(expandWildSfx);
            }
            else
            {
                SoundManager.PlaySFX(expandWildSfx);
            }

        }

        private void PlayShowWildSFX()
        {
            if (this.audioManager != null)
            {
                // With an audio manager present, the clip comes from its clip set and not from
                // showWildSfx.
                this.audioManager.ExpandableWildSfx(this.audioManager.clip.showExpandedWild);
            }
            else
            {
                SoundManager.PlaySFX(showWildSfx);
            }

        }

        private int tempExpandableWildTween;
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            float delay = 0.1f;
            // Waits 0.1 s and then plays the win clip for this column. In fixed-position mode the
            // frame is hidden and the sprite-sheet path is used. The id is stored here so
            // CancelWildTween can reach it, and it is also returned so PlaySymbolAnimation can
            // record it.
            tempExpandableWildTween = LeanTween.delayedCall(base.gameObject, delay, () =>
            {
                if (this.isFixedPosExpand)
                {
                    if (this.animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                        this.animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(false);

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

        bool IsPartOfWinSequence(int reelIndex)
        {
            bool isPartOfWin = true;
            // A reel counts as part of the win when its index is at most totalWinOfAKind. With
            // totalWinOfAKind 3, reels 0 to 3 qualify.
            isPartOfWin = isPartOfWin && (currentSlotMachine.spinManager.slotdata.totalWinOfAKind >= reelIndex);
            if (isBothWay)
            {
                // This mirrors the index for wins counted from the right. With 5 columns, reel 4
                // gives 0, and 0 ≤ 3, so reel 4 also qualifies.
                int reverseColIndex = (currentSlotMachine.Cols() - 1) - reelIndex;
                isPartOfWin = isPartOfWin || (reverseColIndex <= currentSlotMachine.spinManager.slotdata.totalWinOfAKind);
                Debug.Log("currentSlotMachine.spinManager.slotdata.totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind
                    + "\nreverseColIndex: " + reverseColIndex
                    + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin;
        }

        public void PlayWinWildAnimation(int reelColumn)
        {
            // Resetting first makes the clip restart from frame one even if it is already playing.
            this.animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            this.animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
        }

        public void AnimateIdleWild(int reelColumn)
        {
            this.animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        }

        public void CancelWildTween()
        {
            // Stops the wild sound, cancels both tweens and resets every overlay.
            // DisableExpandableWildReel runs between the two cancels.
            if (this.audioManager != null)
            {
                this.audioManager.StopExpandableWildSfx();
            }

            LeanTween.cancel(this.tempExpandableWildTween);
            this.DisableExpandableWildReel();
            LeanTween.cancel(expandableWildTween);
        }
    }
}
