// Project class (was missing): the expanding wild of the fruit-server rooms: a reel whose every row shows the wild is covered by one tall animated wild.
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// Per reel: expandableWildReelObject[reel] is the tall wild (with a tk2dSpriteAnimator whose
    /// clips are named after wildSymbol: "-Idle", "-AnimateExpandable"), expandableWildIconReelN the
    /// pieces it is built of. The room's spin manager asks, as each reel stops, whether the reel
    /// is all wild and lets the wild expand; the win presentation animates it again.
    /// </summary>
    public class ExpandableWild : MonoBehaviour
    {
        [Header("Properties")]
        public int wildSymbol = 1;
        public float fixedPositionDelta = 0.6f;
        public float expandDelay = 0.1f;

        [Header("Expandable Wild")]
        public GameObject[] expandableWildReelObject = new GameObject[0];
        public GameObject[] expandableWildIconReel1 = new GameObject[0];
        public GameObject[] expandableWildIconReel2 = new GameObject[0];
        public GameObject[] expandableWildIconReel3 = new GameObject[0];
        public GameObject[] expandableWildIconReel4 = new GameObject[0];
        public GameObject[] expandableWildIconReel5 = new GameObject[0];
        public AudioClip showWildSfx;

        private SlotMachineCore currentSlotMachine;
        private GameAudioManager audioManager;
        private int expandableWildTween = -1;

        void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        void OnDisable()
        {
            CancelWildTween();
        }

        /// <summary>
        /// Puts the pieces back at the bottom of their reel and hides every tall wild.
        /// </summary>
        public void Init()
        {
            for (int reel = 0; reel < 5; reel++)
            {
                GameObject[] icons = GetReelIcons(reel);
                if (icons == null)
                {
                    continue;
                }

                foreach (GameObject icon in icons)
                {
                    if (icon != null)
                    {
                        Vector3 pos = icon.transform.localPosition;
                        icon.transform.localPosition = new Vector3(pos.x, 0f, -0.1f);
                    }
                }
            }

            DisableExpandableWildReel();
        }

        public void DisableExpandableWildReel()
        {
            for (int i = 0; i < expandableWildReelObject.Length; i++)
            {
                if (expandableWildReelObject[i] != null)
                {
                    expandableWildReelObject[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// True when every visible row of the reel shows the wild symbol.
        /// </summary>
        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {
            if (slotReelObject == null)
            {
                return false;
            }

            ReelManager reel = slotReelObject.GetComponent<ReelManager>();
            int rows = currentSlotMachine != null ? currentSlotMachine.Rows() : 3;
            if (reel == null || rows <= 0)
            {
                return false;
            }

            for (int row = 0; row < rows; row++)
            {
                SlotIconManager icon = reel.GetSlotIconManagerOnRow(row);
                if (icon == null || icon.Icon != wildSymbol)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An all-wild reel gets its tall wild shown, its pieces stacked from a random row.
        /// </summary>
        public void CheckAndActive(GameObject slotReelObject, int reelColumn)
        {
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                return;
            }

            GameObject[] icons = GetReelIcons(reelColumn);
            int rows = currentSlotMachine != null ? currentSlotMachine.Rows() : 3;
            int startRow = Random.Range(0, rows);
            if (icons != null)
            {
                foreach (GameObject icon in icons)
                {
                    if (icon != null)
                    {
                        Vector3 pos = icon.transform.localPosition;
                        icon.transform.localPosition = new Vector3(pos.x, startRow * fixedPositionDelta, -0.8f);
                    }
                }
            }

            SetReelObjectActive(reelColumn, true);
        }

        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                return;
            }

            SetReelObjectActive(reelColumn, true);
            ShowExpandWild(reelColumn);
        }

        /// <summary>
        /// The tall wild of the reel plays its expand animation and sound.
        /// </summary>
        public void ShowExpandWild(int reelColumn)
        {
            PlayClip(reelColumn, "-AnimateExpandable");
            if (audioManager != null)
            {
                audioManager.ExpandableWildSfx(showWildSfx != null ? showWildSfx : audioManager.clip.showExpandedWild);
            }
            else if (showWildSfx != null)
            {
                SoundManager.PlaySFX(showWildSfx);
            }
        }

        /// <summary>
        /// Shortly after, the tall wild plays its win animation; returns the tween id.
        /// </summary>
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            expandableWildTween = LeanTween.delayedCall(gameObject, expandDelay, () => PlayExpandingWildWin(reelColumn)).id;
            return expandableWildTween;
        }

        /// <summary>
        /// The tall wild animates when the spin won and the reel is within the winning run.
        /// </summary>
        public void PlayExpandingWildWin(int reelColumn)
        {
            if (currentSlotMachine == null || currentSlotMachine.spinManager == null)
            {
                return;
            }

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && currentSlotMachine.spinManager.slotdata.totalWinOfAKind >= reelColumn)
            {
                PlayClip(reelColumn, "-AnimateExpandable");
            }
        }

        public void PlayWinWildAnimation(int reelColumn)
        {
            tk2dSpriteAnimator animator = GetAnimator(reelColumn);
            if (animator != null)
            {
                animator.StopAndResetFrame();
            }

            PlayClip(reelColumn, "-AnimateExpandable");
        }

        public void AnimateIdleWild(int reelColumn)
        {
            tk2dSpriteAnimator animator = GetAnimator(reelColumn);
            if (animator != null)
            {
                animator.StopAndResetFrame();
            }
        }

        /// <summary>
        /// Stops a pending expand and hides the tall wilds, so a cut-short spin leaves none showing.
        /// </summary>
        public void CancelWildTween()
        {
            if (audioManager != null)
            {
                audioManager.StopExpandableWildSfx();
            }

            if (expandableWildTween >= 0)
            {
                LeanTween.cancel(expandableWildTween);
                expandableWildTween = -1;
            }

            DisableExpandableWildReel();
        }

        private GameObject[] GetReelIcons(int reelColumn)
        {
            switch (reelColumn)
            {
                case 0:
                    return expandableWildIconReel1;
                case 1:
                    return expandableWildIconReel2;
                case 2:
                    return expandableWildIconReel3;
                case 3:
                    return expandableWildIconReel4;
                case 4:
                    return expandableWildIconReel5;
                default:
                    return null;
            }
        }

        private void SetReelObjectActive(int reelColumn, bool active)
        {
            if (reelColumn >= 0 && reelColumn < expandableWildReelObject.Length && expandableWildReelObject[reelColumn] != null)
            {
                expandableWildReelObject[reelColumn].SetActive(active);
            }
        }

        private tk2dSpriteAnimator GetAnimator(int reelColumn)
        {
            if (reelColumn < 0 || reelColumn >= expandableWildReelObject.Length || expandableWildReelObject[reelColumn] == null)
            {
                return null;
            }

            return expandableWildReelObject[reelColumn].GetComponentInChildren<tk2dSpriteAnimator>();
        }

        private void PlayClip(int reelColumn, string suffix)
        {
            tk2dSpriteAnimator animator = GetAnimator(reelColumn);
            if (animator != null)
            {
                animator.Play(wildSymbol + suffix);
            }
        }
    }
}
