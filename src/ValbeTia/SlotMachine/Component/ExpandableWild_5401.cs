/*
 * Drives the expandable-wild overlays for up to five reels, which show when every row of a reel
 * holds the wild symbol. CheckAndActive places that column's icons on a random or fixed row and
 * activates its overlay. CheckAndExpand and ShowExpandWild play the expanded animation.
 * PlaySymbolAnimation chains LeanTween delayed calls that end in AnimateExpandingWild, which plays
 * a win animation only when the column is within the win length. Tween ids are kept in fields so
 * that CancelWildTween, which OnDisable also runs, can stop pending calls and reset every overlay
 * through DisableExpandableWildReel.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Debug = UnityEngine.Debug;

namespace ValbeTia.SlotMachine.Component
{
    public class ExpandableWild_5401 : MonoBehaviour
    {
        /// <summary>
        /// Compared against each reel icon, and used as the prefix of every Animator state name
        /// played here, for example wildSymbol followed by "-Idle".
        /// </summary>
        [Header("Properties")] public int wildSymbol = 801301;
        /// <summary>
        /// Vertical local step per row when icons are placed in CheckAndActive; with 0.6, row 2
        /// lands at y 1.2.
        /// </summary>
        public float fixedPositionDelta = 0.6f;
        /// <summary>
        /// Seconds from the start of PlaySymbolAnimation until AnimateExpandingWild is scheduled: a
        /// fixed 0.5 s wait, then the rest (1.5 s with the default 2) for the symbol animation.
        /// </summary>
        public float SymbolAnimationDuration = 2f;

        [Header("Expandable Wild")] [Tooltip("This is Expandable wild.")]
        public GameObject[] expandableWildReelObject;

        /// <summary>
        /// Per-column icon arrays chosen by column index in CheckAndActive; Init walks them with
        /// reel 1's length, so the other four must be at least that long.
        /// </summary>
        public GameObject[] expandableWildIconReel1;
        public GameObject[] expandableWildIconReel2;
        public GameObject[] expandableWildIconReel3;
        public GameObject[] expandableWildIconReel4;
        public GameObject[] expandableWildIconReel5;
        public GameObject[] whiteGlow;
        public GameObject[] animatedExpandableWild;

        /// <summary>
        /// When set, IsPartOfWinSequence also counts the column from the right-hand side.
        /// </summary>
        public bool isBothWay = false;
        /// <summary>
        /// Uses rowToExpand instead of a random row, and selects the idle state and the animation
        /// path taken in AnimateExpandingWild.
        /// </summary>
        public bool isFixedPosExpand = false;
        public bool playAnimationBeforeExpend = false;
        public int rowToExpand = 1;
        public AudioClip expandWildSfx;
        public AudioClip showWildSfx;
        /// <summary>
        /// Holds the id of whichever delayed call in the PlaySymbolAnimation chain was scheduled
        /// last, so one cancel reaches the pending stage.
        /// </summary>
        private int expandableWildTween;
        private int row;
        private SlotMachineCore currentSlotMachine;
        private GameAudioManager audioManager;

        private int tempExpandableWildTween;
        private bool isCheckAndActive = false;
        /// <summary>
        /// Row chosen by CheckAndActive for each column, sized to the column count in Awake.
        /// </summary>
        private int[] isCheckAndActivePos;


        private void Awake()
        {
            // Needs a SlotMachineCore in the scene; the row count cached here feeds
            // IsThisExpandableWildReel and CheckAndActive, so those must run after Awake.
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        private void OnDisable()
        {
            // Cancelling here stops delayed callbacks from running after the object is disabled,
            // and resets all overlays.
            CancelWildTween();
        }

        public void Init()
        {
            // Puts every icon back at y 0 and z -0.1 while keeping its x; null slots are skipped.
            for (var i = 0; i < expandableWildIconReel1.Length; i++)
            {
                if (expandableWildIconReel1[i] != null)
                    expandableWildIconReel1[i].transform.localPosition =
                        new Vector3(expandableWildIconReel1[i].transform.localPosition.x, 0f, -0.1f);

                if (expandableWildIconReel2[i] != null)
                    expandableWildIconReel2[i].transform.localPosition =
                        new Vector3(expandableWildIconReel2[i].transform.localPosition.x, 0f, -0.1f);

                if (expandableWildIconReel3[i] != null)
                    expandableWildIconReel3[i].transform.localPosition =
                        new Vector3(expandableWildIconReel3[i].transform.localPosition.x, 0f, -0.1f);

                if (expandableWildIconReel4[i] != null)
                    expandableWildIconReel4[i].transform.localPosition =
                        new Vector3(expandableWildIconReel4[i].transform.localPosition.x, 0f, -0.1f);

                if (expandableWildIconReel5[i] != null)
                    expandableWildIconReel5[i].transform.localPosition =
                        new Vector3(expandableWildIconReel5[i].transform.localPosition.x, 0f, -0.1f);
            }

            DisableExpandableWildReel();
        }

        public void DisableExpandableWildReel()
        {
            // whiteGlow and animatedExpandableWild must be at least as long as
            // expandableWildReelObject. Setting alpha to 0 hides the glow and the animated wild
            // without deactivating them, and the Animator stays enabled on an idle state.
            for (var i = 0; i < expandableWildReelObject.Length; i++)
            {
                expandableWildReelObject[i].SetActive(false);
                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

                // In fixed mode the idle state is the bare symbol id; otherwise it is the id with
                // "-Idle".
                if (isFixedPosExpand)
                {
                    animatedExpandableWild[i].GetComponent<Animator>().enabled = true;
                    animatedExpandableWild[i].GetComponent<Animator>().Play(wildSymbol.ToString());
                }
                else
                {
                    animatedExpandableWild[i].GetComponent<Animator>().enabled = true;
                    animatedExpandableWild[i].GetComponent<Animator>().Play(wildSymbol + "-Idle");
                }

                animatedExpandableWild[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }
        }

        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {
            var returnBool = true;
            // ANDs the check over every row, so the result is true only when all rows show
            // wildSymbol; with zero rows it stays true.
            for (var i = 0; i < row; i++)
                returnBool = returnBool && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i)
                                 .Icon == wildSymbol;

            return returnBool;
        }

        public void CheckAndActive(GameObject slotReelObject, int reelColumn)
        {
            // The flag is set before the check, so it becomes true even when the reel is not all
            // wild.
            isCheckAndActive = true;
            if (IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                GameObject[] objectList;
                // Columns 0 to 4 map to the five icon arrays; any other value logs an error.
                switch (reelColumn)
                {
                    case 0:
                        objectList = expandableWildIconReel1;
                        break;
                    case 1:
                        objectList = expandableWildIconReel2;
                        break;
                    case 2:
                        objectList = expandableWildIconReel3;
                        break;
                    case 3:
                        objectList = expandableWildIconReel4;
                        break;

                    case 4:
                        objectList = expandableWildIconReel5;
                        break;

                    default:
                        objectList = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // Integer Random.Range excludes its upper bound. With 3 rows the result is 0, 1 or
                // 2, giving y 0, 0.6 or 1.2; in fixed mode rowToExpand 1 gives 0.6.
                var expandableRow = Random.Range(0, row);
                if (isFixedPosExpand)
                    expandableRow = rowToExpand;

                for (var i = 0; i < objectList.Length; i++)
                    objectList[i].transform.localPosition = new Vector3(objectList[i].transform.localPosition.x,
                        expandableRow * fixedPositionDelta, -0.8f);

                expandableWildReelObject[reelColumn].SetActive(true);
                isCheckAndActivePos[reelColumn] = expandableRow;
            }
        }

        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            // Does nothing unless every row is wild; unlike CheckAndActive, it leaves the icon
            // positions as they are.
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn)) return;

            expandableWildReelObject[reelColumn].SetActive(true);
            ShowExpandWild(reelColumn);
        }

        public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
        {
            // Chain: after 0.5 s the icons play "-Animate"; after SymbolAnimationDuration minus
            // 0.5 s more, AnimateExpandingWild adds its own 0.1 s delay. With the default 2 s, the
            // expansion runs 2.1 s after this call. Each stage overwrites expandableWildTween with
            // the next id.
            expandableWildTween = LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                // Play symbol animation
                for (var i = 0; i < expandableWildReelIcon.Length; i++)
                {
                    expandableWildReelIcon[i].GetComponent<Animator>().enabled = true;
                    expandableWildReelIcon[i].GetComponent<Animator>().Play(wildSymbol + "-Animate");
                }

                expandableWildTween = LeanTween.delayedCall(gameObject, SymbolAnimationDuration - 0.5f, () =>
                {
                    expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
                }).id;
            }).id;
        }

        public void ShowExpandWild(int reelColumn)
        {
            // The "ExpandableFrame" child is optional; it is shown only when present.
            if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);

            var playAnimation = string.Empty;
            playAnimation = "-AnimateExpandable";
            // Gives each column its own depth, for example column 3 gets z -0.3; CancelWildTween
            // sets z back to 0.
            var animationZIndex = reelColumn * -0.1f;
            animatedExpandableWild[reelColumn].transform.localPosition =
                new Vector3(
                    animatedExpandableWild[reelColumn].transform.localPosition.x,
                    animatedExpandableWild[reelColumn].transform.localPosition.y, animationZIndex);
            animatedExpandableWild[reelColumn].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            animatedExpandableWild[reelColumn].GetComponent<Animator>()
                .Play(wildSymbol + playAnimation);
        }

        private void PlaySpriteSheetExpandWild(int reelColumn)
        {
            // Plays only when there is a positive total win and the column is part of it;
            // otherwise the Animator keeps its current state.
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 &&
                IsPartOfWinSequence(reelColumn))
                animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + "-AnimateExpandable");
            else
                return;
        }

        public void PlayExpandingWildWin(int reelColumn)
        {
            var spriteHelper = new SpriteUtility();
            var playAnimationFS = "-FS-AnimateExpandable";
            var playAnimation = "-AnimateExpandable";
            var currentPlayAnimation = string.Empty;

            // Makes the SpriteRenderer fully opaque before deciding whether to play the win animation,
            // so the wild stays visible even when it is not part of the win.
            animatedExpandableWild[reelColumn].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 &&
                IsPartOfWinSequence(reelColumn))
            {
                // Behind the same win gate as PlaySpriteSheetExpandWild, free spin mode picks the
                // "-FS-" variant of the expandable state.
                currentPlayAnimation = currentSlotMachine.spinManager.enterFreeSpinMode
                    ? playAnimationFS
                    : playAnimation;
                Debug.LogWarning("animatedExpandableWild: " + wildSymbol + currentPlayAnimation);
                animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + currentPlayAnimation);
            }
            else
            {
                return;
            }
        }

        public void PlayExpandWildSFX()
        {
            if (audioManager != null)
                audioManager.ExpandableWildSfx(expandWildSfx);
            else
                SoundManager.PlaySFX(expandWildSfx);
        }

        private void PlayShowWildSFX()
        {
            if (audioManager != null)
                audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
            else
                SoundManager.PlaySFX(showWildSfx);
        }

        /// <summary>
        /// The returned id is also stored in tempExpandableWildTween, so CancelWildTween can cancel
        /// it even when it is called outside the chain. Fixed mode hides the frame before playing
        /// the sprite sheet; otherwise the win path runs.
        /// </summary>
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            var expandAnimationDelay = 0.1f;
            tempExpandableWildTween = LeanTween.delayedCall(gameObject, expandAnimationDelay, () =>
            {
                if (isFixedPosExpand)
                {
                    if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                        animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject
                            .SetActive(false);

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

        private bool IsPartOfWinSequence(int reelIndex)
        {
            var isPartOfWin = true;
            // A column is in the win when its index is not above totalWinOfAKind; with
            // totalWinOfAKind 3, column 2 passes and column 4 fails.
            isPartOfWin = isPartOfWin && !(currentSlotMachine.spinManager.slotdata.totalWinOfAKind < reelIndex);

            if (isBothWay)
            {
                // With 5 columns, column 4 gives a reverse index of 0, which is not above 3, so it
                // passes when both ways count.
                var reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;
                isPartOfWin = isPartOfWin ||
                              !(reverseColIndex > currentSlotMachine.spinManager.slotdata.totalWinOfAKind);
                Debug.Log("currentSlotMachine.spinManager.slotdata.totalWinOfAKind: " +
                          currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "\nreverseColIndex: " +
                          reverseColIndex + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin;
        }


        public void PlayWinWildAnimation(int reelColumn)
        {
            animatedExpandableWild[reelColumn].GetComponent<Animator>().enabled = false;
            animatedExpandableWild[reelColumn].GetComponent<Animator>().enabled = true;
            animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + "-Animate");
        }

        /// <summary>
        /// A disabled Animator stops updating and leaves the sprite on its current frame;
        /// DisableExpandableWildReel enables it again.
        /// </summary>
        public void AnimateIdleWild(int reelColumn)
        {
            animatedExpandableWild[reelColumn].GetComponent<Animator>().enabled = false;
        }

        public void CancelWildTween()
        {
            // Stops the wild sound, cancels the direct expansion call, returns every animated wild
            // to depth 0, hides all overlays, then cancels the chained tween.
            if (audioManager != null) audioManager.StopExpandableWildSfx();
            LeanTween.cancel(tempExpandableWildTween);
            for (var i = 0; i < animatedExpandableWild.Length; i++)
                animatedExpandableWild[i].transform.localPosition =
                    new Vector3(animatedExpandableWild[i].transform.localPosition.x,
                        animatedExpandableWild[i].transform.localPosition.y, 0);
            DisableExpandableWildReel();
            LeanTween.cancel(expandableWildTween);
        }
    }
}
