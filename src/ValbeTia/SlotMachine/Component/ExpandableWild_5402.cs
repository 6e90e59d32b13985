/*
 * Shows and animates full-reel wild overlays on a slot machine once every row of a reel shows the
 * wild symbol code. Awake caches the SlotMachineCore, its row count and the audio manager. Init
 * sets the per-reel icon objects back to y 0 and hides every overlay. As a reel stops,
 * CheckAndActive or CheckAndExpand confirm the reel is all wild, then place the icons or show the
 * overlay. PlaySymbolAnimation chains LeanTween delayed calls that end in AnimateExpandingWild,
 * which plays a win clip only for reels inside the current win. CancelWildTween, also run from
 * OnDisable, cancels pending tweens and sound and hides the overlays again.
 */
using UnityEngine;
using System;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    public class ExpandableWild_5402 : MonoBehaviour
    {
        [Header("Expandable Wild")]
        [Tooltip("This is Expandable wild.")]
        public GameObject[] expandableWildReelObject;

        /// <summary>
        /// Icon objects for each reel, chosen by column 0 to 4 in CheckAndActive. Init loops over
        /// the length of expandableWildIconReel1 and uses that index in the other four arrays, so
        /// they need at least that many entries.
        /// </summary>
        public GameObject[] expandableWildIconReel1;
        public GameObject[] expandableWildIconReel2;
        public GameObject[] expandableWildIconReel3;
        public GameObject[] expandableWildIconReel4;
        public GameObject[] expandableWildIconReel5;

        public GameObject[] whiteGlow;
        public GameObject[] animatedExpandableWild;
        /// <summary>
        /// When true, IsPartOfWinSequence also accepts reels that fall within the win counted from
        /// the right-hand end of the machine.
        /// </summary>
        public bool isBothWay;
        /// <summary>
        /// Chooses between two modes. Fixed mode puts the icons at rowToExpand, idles on the clip
        /// named by the bare symbol code and plays its win clip through PlaySpriteSheetExpandWild.
        /// The other mode puts the icons at a random row, idles on -Idle and plays its win clip
        /// through PlayExpandingWildWin.
        /// </summary>
        public bool isFixedPosExpand;
        public bool playAnimationBeforeExpend;

        /// <summary>
        /// Row index used instead of a random one when isFixedPosExpand is set; it is multiplied by
        /// fixedPositionDelta to give the icon's local y.
        /// </summary>
        public int rowToExpand;

        public AudioClip expandWildSfx;
        public AudioClip goodLuckVOSfx;

        [Header("Properties")]
        public int wildSymbol = 801301;
        public float fixedPositionDelta = 0.6f;

        /// <summary>
        /// Id of the pending step in the PlaySymbolAnimation chain. Each step overwrites it, so
        /// CancelWildTween cancels whichever step is still waiting.
        /// </summary>
        int expandableWildTween;
        GameAudioManager audioManager;

        public float SymbolAnimationDuration = 2f;

        /// <summary>
        /// Row count cached in Awake. IsThisExpandableWildReel checks this many rows, and
        /// CheckAndActive draws its random row below it.
        /// </summary>
        int row;
        SlotMachineCore currentSlotMachine;

        /// <summary>
        /// Id of the 0.1 s delayed call started by AnimateExpandingWild; CancelWildTween cancels it
        /// separately.
        /// </summary>
        int tempExpandableWildTween;

        private bool isCheckAndActive;
        /// <summary>
        /// Icon row last chosen for each column. It is sized to the column count in Awake and
        /// written by CheckAndActive.
        /// </summary>
        private int[] isCheckAndActivePos;

        void Awake()
        {
            // FindObjectOfType runs only here, so a SlotMachineCore must already be in the scene
            // when this component wakes; Rows and Cols are read at the same moment.
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();

            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        void OnDisable()
        {
            // Cancelling on disable keeps queued delayed calls from driving these objects after
            // the component is switched off.
            CancelWildTween();
        }

        public void Init()
        {
            for (int row = 0; row < expandableWildIconReel1.Length; row++)
            {
                if (expandableWildIconReel1[row] != null)
                {
                    // Keeps x, sets y back to the first row and sets z to -0.1, undoing the y
                    // offset and the -0.8 depth that CheckAndActive applies.
                    expandableWildIconReel1[row].transform.localPosition =
                        new Vector3(expandableWildIconReel1[row].transform.localPosition.x, 0, -0.1f);
                }
                if (expandableWildIconReel2[row] != null)
                {
                    expandableWildIconReel2[row].transform.localPosition =
                        new Vector3(expandableWildIconReel2[row].transform.localPosition.x, 0, -0.1f);
                }
                if (expandableWildIconReel3[row] != null)
                {
                    expandableWildIconReel3[row].transform.localPosition =
                        new Vector3(expandableWildIconReel3[row].transform.localPosition.x, 0, -0.1f);
                }
                if (expandableWildIconReel4[row] != null)
                {
                    expandableWildIconReel4[row].transform.localPosition =
                        new Vector3(expandableWildIconReel4[row].transform.localPosition.x, 0, -0.1f);
                }
                if (expandableWildIconReel5[row] != null)
                {
                    expandableWildIconReel5[row].transform.localPosition =
                        new Vector3(expandableWildIconReel5[row].transform.localPosition.x, 0, -0.1f);
                }
            }

            DisableExpandableWildReel();
        }

        public void DisableExpandableWildReel()
        {
            for (int i = 0; i < expandableWildReelObject.Length; i++)
            {
                expandableWildReelObject[i].SetActive(false);
                // The glow object stays active; only its alpha drops to 0.
                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

                if (isFixedPosExpand)
                {
                    // The idle clip depends on the mode, and in either case the sprite is then
                    // made fully transparent until ShowExpandWild or PlayExpandingWildWin makes it
                    // opaque.
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "");
                }
                else
                {
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");
                }
                animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            }
        }

        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {
            bool isExpandableWildReel = true;
            // A reel qualifies only when every row from 0 to row-1 holds wildSymbol, and one other
            // icon makes the result false. With row at 0 the loop does not run and the result
            // stays true.
            for (int i = 0; i < row; i++)
            {
                if (slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon != wildSymbol)
                {
                    isExpandableWildReel = false; 
                }
            }

            return isExpandableWildReel;
        }

        public void CheckAndActive(GameObject slotReelObject, int reelColumn)
        {
            isCheckAndActive = true;
            if (IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                GameObject[] expandableWildIcon;
                switch (reelColumn)
                {
                    case 0:
                        expandableWildIcon = expandableWildIconReel1;
                        break;
                    case 1:
                        expandableWildIcon = expandableWildIconReel2;
                        break;
                    case 2:
                        expandableWildIcon = expandableWildIconReel3;
                        break;
                    case 3:
                        expandableWildIcon = expandableWildIconReel4;
                        break;
                    case 4:
                        expandableWildIcon = expandableWildIconReel5;
                        break;
                    default:
                        expandableWildIcon = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // Random.Range with int arguments excludes the upper bound, so with 3 rows the
                // index is 0, 1 or 2. Fixed mode then replaces it with rowToExpand.
                int reelSpriteIndex = UnityEngine.Random.Range(0, row);
                if (isFixedPosExpand)
                {
                    reelSpriteIndex = rowToExpand;
                }
                for (int i = 0; i < expandableWildIcon.Length; i++)
                {
                    // y is the row index times fixedPositionDelta, for example row 2 with 0.6
                    // gives 1.2. z -0.8 puts the icons at a different depth from Init's -0.1.
                    expandableWildIcon[i].transform.localPosition = new Vector3(expandableWildIcon[i].transform.localPosition.x, reelSpriteIndex * fixedPositionDelta, -0.8f);
                }

                expandableWildReelObject[reelColumn].SetActive(true);


                isCheckAndActivePos[reelColumn] = reelSpriteIndex;
            }
        }

        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                return;
            }

            // The overlay is enabled before ShowExpandWild, which enables it again and starts the
            // expand clip.
            expandableWildReelObject[reelColumn].SetActive(true);
            ShowExpandWild(reelColumn);
        }

        /// <summary>
        /// Timeline from the call: at 0.5 s every given icon plays its -Animate clip. At
        /// SymbolAnimationDuration (2 s by default) AnimateExpandingWild runs, and 0.1 s after that
        /// the win clip may play.
        /// </summary>
        public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
        {
            //Expandable Wild Symbol Animation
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

        public void ShowExpandWild(int reelColumn)
        {
            // The frame child is optional and is switched on only when Find locates it.
            if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
            {
                animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);
            }

            expandableWildReelObject[reelColumn].SetActive(true);

            string animationName = string.Empty;
            animationName = "-AnimateExpandable";

            // Depth grows more negative with each column, for example column 3 gets z -0.3, so
            // each column's overlay sits at its own depth. CancelWildTween sets it back to 0.
            float zAxis = reelColumn * -0.1f;
            animatedExpandableWild[reelColumn].transform.localPosition =
                    new Vector3(animatedExpandableWild[reelColumn].transform.localPosition.x, animatedExpandableWild[reelColumn].transform.localPosition.y, zAxis);

            // Makes the sprite opaque again, reversing the alpha 0 set in
            // DisableExpandableWildReel, before the -AnimateExpandable clip starts.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + animationName);
        }

        /// <summary>
        /// Play Expandable Wild flip sprite sheet animation
        /// </summary>
        void PlaySpriteSheetExpandWild(int reelColumn)
        {
            // The clip is played only when the spin has a positive total win and
            // IsPartOfWinSequence accepts this reel; otherwise the current clip keeps running.
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
            }
        }

        public void PlayExpandingWildWin(int reelColumn)
        {
            SpriteUtility su = new SpriteUtility();

            string animFreespin = "-FS-AnimateExpandable";
            string animBaseGame = "-AnimateExpandable";

            string getAnimationName = string.Empty;

            // Unlike PlaySpriteSheetExpandWild, this makes the sprite opaque whether or not a win
            // clip follows.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                // Free spin mode uses the -FS-AnimateExpandable clip, and the base game uses
                // -AnimateExpandable.
                getAnimationName = currentSlotMachine.spinManager.enterFreeSpinMode ? animFreespin : animBaseGame;

                Debug.LogWarning("animatedExpandableWild: " + wildSymbol + getAnimationName);
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + getAnimationName);
            }
        }

        public void PlayExpandWildSFX()
        {
            // Without a GameAudioManager in the scene this falls back to SoundManager, while the
            // two methods below play nothing in that case.
            if (audioManager != null)
            {
                audioManager.ExpandableWildSfx(expandWildSfx);
            }
            else
            {
                SoundManager.PlaySFX(expandWildSfx);
            }
        }

        public void PlayShowWildSFX()
        {
            if (audioManager != null)
            {
                audioManager.ExpandableWildSfx(expandWildSfx);
            }
        }

        public void PlayGoodLuckVOSFX()
        {
            if (audioManager != null)
            {
                audioManager.PlaySfx(goodLuckVOSfx);   
            }
        }

        /// <summary>
        /// The delayed call's id is returned so PlaySymbolAnimation can store it, and it is also
        /// kept in tempExpandableWildTween. After 0.1 s, fixed mode hides the frame and uses
        /// PlaySpriteSheetExpandWild; the other mode uses PlayExpandingWildWin.
        /// </summary>
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            float duration = 0.1f;
            tempExpandableWildTween = LeanTween.delayedCall(gameObject, duration, () =>
            {
                if (isFixedPosExpand)
                {
                    if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                    {
                        animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(false);
                    }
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

            // A reel passes when its index is not above totalWinOfAKind. For example, with
            // totalWinOfAKind 2, reels 0, 1 and 2 pass and reels 3 and 4 do not.
            isPartOfWin = isPartOfWin && !(currentSlotMachine.spinManager.slotdata.totalWinOfAKind < reelIndex);

            if (isBothWay)
            {
                // In both-way mode the index is mirrored and the same test is ORed in. With 5
                // columns and totalWinOfAKind 1, reel 4 fails the first test, but its mirrored
                // index is 0, so it passes.
                int reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;

                isPartOfWin = isPartOfWin || !(reverseColIndex > currentSlotMachine.spinManager.slotdata.totalWinOfAKind);

                Debug.Log("currentSlotMachine.spinManager.slotdata.totalWinOfAKind: " 
                    + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "\nreverseColIndex: " + reverseColIndex
                    + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin;
        }

        public void PlayWinWildAnimation(int reelColumn)
        {
            // Stopping and resetting the frame first makes the -Animate clip start from its first
            // frame.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Animate");
        }

        public void AnimateIdleWild(int reelColumn)
        {
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        }

        public void CancelWildTween()
        {
            if (audioManager != null)
            {
                audioManager.StopExpandableWildSfx();
            }
            // Runs after the sound stops: cancels the 0.1 s call, sets every overlay's z back to
            // 0, hides the overlays, and last cancels the PlaySymbolAnimation chain.
            LeanTween.cancel(tempExpandableWildTween);
            for (int i = 0; i < animatedExpandableWild.Length; i++)
            {
                animatedExpandableWild[i].transform.localPosition =
                    new Vector3(animatedExpandableWild[i].transform.localPosition.x, animatedExpandableWild[i].transform.localPosition.y, 0);
            }

            DisableExpandableWildReel();

            LeanTween.cancel(expandableWildTween);
        }
    }
}
