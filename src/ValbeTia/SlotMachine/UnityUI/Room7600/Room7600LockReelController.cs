/*
 * Tracks the running token total against a chain of locked reel areas and plays the board changes
 * as each area's target is reached. RefreshLLockReelSetup puts every area back to its locked look
 * and then rebuilds progress from the game data's "TotalTokenCount" and "WildState" values. After
 * that, UpdateLockReel is called once per landed coin. When the current area's target is hit, it
 * starts UpdateBackgroundBlocker, which opens that area, runs ChangeBackgroundBoard to bring in
 * the next one and advances currentLockIndex. The coroutines and callers polling
 * HasPresentComplete share state through presentPhase. LockedReelArea wraps the blocker board,
 * port hole, counter objects and animation of one area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Room7600
{
    public class Room7600LockReelController : MonoBehaviour
    {
        /// <summary>
        /// Progress of the current coin's presentation. UpdateLockReel and the two coroutines move
        /// it forward, and only presentComplete makes HasPresentComplete return true.
        /// </summary>
        public enum PresentPhaseType
        {
            none,
            textPresenting,
            textPresentComplete,
            boardPresenting,
            boardPresentComplete,
            presentComplete,
        }

        [SerializeField]
        private SlotMachineController smc;

        [SerializeField]
        private Room7600LayoutSwitcher layoutSwitch;

        [SerializeField]
        private PresentPhaseType presentPhase;

        [SerializeField]
        private int currentTokenCount;

        /// <summary>
        /// Index into lockReel of the area now collecting tokens. A value of -1 means no area is
        /// active, and UpdateLockReel then completes at once without counting the coin.
        /// </summary>
        [SerializeField]
        private int currentLockIndex = -1;

        public LockedReelArea[] lockReel;

        /// <summary>
        /// Seconds to wait after triggering the close animation (UpdateBackgroundBlocker) and the
        /// open animation (ChangeBackgroundBoard) before the next step runs.
        /// </summary>
        private float openAnimationDuration = 2.25f;
        private float closeAnimationDuration = 2.25f;

        public int GetCurrentTokenCount()
        {
            return currentTokenCount;
        }

        public int GetCurrentLockIndex()
        {
            return currentLockIndex;
        }

        public Vector3 GetCurrentCoinPosition()
        {
            // With no active area there is no counter to fly to, so the world origin is returned
            // instead of indexing lockReel with -1.
            if (currentLockIndex == -1)
            {
                return Vector3.zero;
            }

            return lockReel[currentLockIndex].GetCoinPosition();
        }

        public void RefreshLLockReelSetup()
        {
            // The reset must run first, because UpdateSetup only opens or reveals areas further
            // along and assumes all three start locked.
            ReSetup();
            UpdateSetup();
        }

        public bool IsAllReelUnlocked()
        {
            // isOpened follows blocker visibility: HideBackgroundBlocker sets it and
            // ShowBackgroundBlocker or ResetAll clears it. An empty array returns true.
            for (int i = 0; i < lockReel.Length; i++)
            {
                if (!lockReel[i].isOpened)
                {
                    return false;
                }
            }

            return true;
        }

        public bool HasPresentComplete()
        {
            if(presentPhase == PresentPhaseType.presentComplete)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Call this once per arriving coin. Unless a board change is still running, the phase is
        /// set to textPresenting first, so HasPresentComplete stays false until this call
        /// resolves. When a target is met it stays false until the blocker coroutine finishes.
        /// </summary>
        public void UpdateLockReel()
        {
            // While an earlier coin's board change is running, the phase must not be overwritten.
            // Otherwise the WaitUntil in UpdateBackgroundBlocker could miss boardPresentComplete
            // and never resume, or HasPresentComplete could turn true too early.
            bool boardBusy = presentPhase == PresentPhaseType.boardPresenting || presentPhase == PresentPhaseType.boardPresentComplete;
            if (!boardBusy)
            {
                presentPhase = PresentPhaseType.textPresenting;
            }
            if (currentLockIndex > -1)
            {
                // The count is the cumulative total across all areas and is never reset per area,
                // so each area's triggerCondition is compared against the overall total.
                currentTokenCount++;

                lockReel[currentLockIndex].UpdateText(currentTokenCount);
                // HasMeetTriggerCondition tests for equality, so only the coin that lands exactly
                // on the target starts the board change. For example, with a target of 10 the 10th
                // coin triggers it and the 11th does not.
                if (lockReel[currentLockIndex].HasMeetTriggerCondition(currentTokenCount))
                {
                    presentPhase = PresentPhaseType.boardPresenting;
                    // The index is passed by value; the coroutine itself advances currentLockIndex
                    // once the board change is done.
                    StartCoroutine(UpdateBackgroundBlocker(currentLockIndex));
                }
                else if (!boardBusy)
                {
                    presentPhase = PresentPhaseType.presentComplete;
                }
            }
            else if (!boardBusy)
            {
                presentPhase = PresentPhaseType.presentComplete;
            }
        }

        private System.Collections.IEnumerator UpdateBackgroundBlocker(int lockIndex)
        {
            // Areas other than index 2 play their close animation, wait closeAnimationDuration and
            // then play the removal motion. Area 2 goes straight to hiding its blocker.
            if (lockIndex != 2)
            {
                lockReel[lockIndex].PlayTriggerEvent("PlayCloseAnimation");
                yield return new UnityEngine.WaitForSeconds(closeAnimationDuration);

                lockReel[lockIndex].PlayRemoveReelAnim();
            }
     
            // Hiding the blocker also sets isOpened, which is what IsAllReelUnlocked checks.
            lockReel[lockIndex].HideBackgroundBlocker();
            lockReel[lockIndex].HidePortHole();

            if (lockIndex <= 2)
            { 
                // ChangeBackgroundBoard is handed the area that just opened and ends every branch
                // by setting boardPresentComplete, which releases the wait below.
                StartCoroutine(ChangeBackgroundBoard(lockIndex));

                yield return new WaitUntil(() => presentPhase == PresentPhaseType.boardPresentComplete);
            }

            // The phase change and the index advance happen in the same frame, so a poller never
            // sees presentComplete alongside the old index.
            presentPhase = PresentPhaseType.presentComplete;
            // After the last area the index becomes -1, as UpdateSetup writes when rebuilding
            // from saved state.
            currentLockIndex++;
            if (currentLockIndex >= lockReel.Length)
            {
                currentLockIndex = -1;
            }
        }

        private void ReSetup()
        {
            presentPhase = PresentPhaseType.none;
            // Expects exactly three areas; any other count only logs and leaves all areas
            // untouched.
            if (lockReel.Length == 3)
            {
                lockReel[0].ResetAll();
                lockReel[1].ResetAll();
                // Only area 0 keeps its counter visible at reset; areas 1 and 2 stay hidden until
                // reached.
                lockReel[1].HideText();
                lockReel[2].ResetAll();
                lockReel[2].HideBackgroundBlocker();
                lockReel[2].HideText();
                // HideBackgroundBlocker sets isOpened to true, so it is cleared again here to keep
                // area 2 counted as locked.
                lockReel[2].isOpened = false;
            }
            else
            {
                Debug.LogError("problem...");
            }
        }

        private void UpdateSetup()
        {
            currentTokenCount = 0;
            // These defaults (no tokens, first area active) remain when the game data carries no
            // customData.
            currentLockIndex = 0;

            if (smc.SlotDataHandler.GetGameData.customData == null)
            {
                return;
            }

            // int.Parse throws if either stored value is not a number.
            currentTokenCount = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
            int wildState = int.Parse(smc.SlotDataHandler.GetGameData.customData["WildState"]);
            {
                // The WildState thresholds stack up. A value above 1 opens area 0, exactly 2 also
                // plays area 1's open animation, above 2 opens area 1 and reveals area 2, and
                // above 3 clears area 2 and sets the index to -1. For example, WildState 3 leaves
                // index 2 with areas 0 and 1 open.
                if (wildState > 1)
                {
                    currentLockIndex = 1;
                    lockReel[0].isOpened = true;

                    lockReel[0].HideBackgroundBlocker();
                    lockReel[0].HidePortHole();
                    lockReel[0].HideText();

                    lockReel[1].ShowText();
                    if (wildState == 2)
                    {
                        lockReel[1].PlayTriggerEvent("PlayOpenAnimation");
                    }
                }

                if (wildState > 2)
                {
                    currentLockIndex = 2;
                    lockReel[1].isOpened = true;

                    lockReel[1].HideBackgroundBlocker();
                    lockReel[1].HidePortHole();
                    lockReel[1].HideText();

                    lockReel[2].ShowText();
                    lockReel[2].ShowBackgroundBlocker();
                    lockReel[2].PlayAppearReelAnim();
                }

                if (wildState > 3)
                {
                    currentLockIndex = -1;
                    lockReel[2].HideBackgroundBlocker();
                    lockReel[2].HideText();
                }
            }

            if (currentLockIndex != -1)
            {
                // Tokens still needed for the active area. For example, a target of 20 with 14
                // tokens collected shows 6.
                int value = lockReel[currentLockIndex].GetTriggerCondition() - currentTokenCount;
                SetupText(value, currentLockIndex);
            }
        }

        private void SetupText(int value, int index)
        {
            // A negative remainder (total already past the target) leaves the counter as it is.
            if (value < 0)
            {
                return;
            }

            lockReel[index].SetupText(value);
        }

        /// <summary>
        /// The parameter shadows the field of the same name and holds the index of the area that
        /// just opened; advLockIndex is the area to bring in next.
        /// </summary>
        private System.Collections.IEnumerator ChangeBackgroundBoard(int currentLockIndex)
        {
            int advLockIndex = currentLockIndex + 1;
            switch (advLockIndex)
            {
                case 1:
                    layoutSwitch.ReplaceFreeSpinReelControllers();
                    lockReel[advLockIndex].PlayTriggerEvent("PlayOpenAnimation");

                    // In case 1 the counter is shown only after the open animation has had time to
                    // play. In case 2 it appears immediately along with the appear motion.
                    yield return new UnityEngine.WaitForSeconds(openAnimationDuration);
                    lockReel[advLockIndex].ShowText();
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;
                case 2:
                    layoutSwitch.ReplaceFreeSpinReelControllers();
                    lockReel[advLockIndex].PlayAppearReelAnim();
                    lockReel[advLockIndex].ShowBackgroundBlocker();
                    lockReel[advLockIndex].ShowText();
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;

                case 3:
                    // Case 3 follows the last area (index 2): its board is moved out again and
                    // nothing new is revealed.
                    lockReel[2].PlayRemoveReelAnim();
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;

                default:
                    Debug.LogError("Out of range");
                    // The phase is set even here so that UpdateBackgroundBlocker's wait still ends
                    // on an unexpected index.
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;
            }
        }
    }

    /// <summary>
    /// Serializable, so the controller's lockReel array can be filled in per area from the
    /// inspector.
    /// </summary>
    [Serializable]
    public class LockedReelArea
    {
        [SerializeField]
        private GameObject backgroundBoard;

        [SerializeField]
        private GameObject countNumber;

        [SerializeField]
        private GameObject portHole;

        [SerializeField]
        private Animation boardAnimation;

        public bool isOpened;

        /// <summary>
        /// The cumulative token total at which this area opens, compared against the controller's
        /// running total rather than a per-area count.
        /// </summary>
        [SerializeField]
        private int triggerCondition = 10;

        [SerializeField]
        private Vector3 coinPosition = new Vector3();

        public GameObject GetObject()
        {
            return backgroundBoard;
        }

        public Vector3 GetCoinPosition()
        {
            return coinPosition;
        }

        public int GetTriggerCondition()
        {
            return triggerCondition;
        }

        public bool HasMeetTriggerCondition(int currentCount = 0)
        {
            // Only an exact match counts, so a total that has already passed the target returns
            // false.
            if(currentCount == triggerCondition)
            {
                return true;
            }

            return false;
        }

        public void ResetAll()
        {
            // ShowBackgroundBlocker already clears isOpened. The later assignment keeps that state
            // even after the "Reset" event has been sent to the port hole.
            ShowBackgroundBlocker();
            ShowPortHole();
            ResetText();

            PlayTriggerEvent("Reset");
            isOpened = false;
            StopRemoveReelAnim();
        }

        public void PlayRemoveReelAnim()
        {
            // An assigned Animation is played as is; otherwise the nearest LeanTweenMotionHelper
            // on the board or its parents tweens it to local y 286.5, the removed position.
            if (boardAnimation != null)
            {
                boardAnimation.Play();
            }
            else
            {
                LeanTweenMotionHelper lc = GetObject().GetComponentInParent<LeanTweenMotionHelper>();
                lc.TweenMoveLocalPos(new Vector3(0,286.5f,0)); 
            }
        }

        public void PlayAppearReelAnim()
        {
            LeanTweenMotionHelper lc = GetObject().GetComponentInParent<LeanTweenMotionHelper>();
            // Tweens to local y 199.5, the shown position, through the same helper that
            // PlayRemoveReelAnim uses without an Animation.
            lc.TweenMoveLocalPos(new Vector3(0, 199.5f, 0));
        }

        public void StopRemoveReelAnim()
        {
            // Clears any rotation left on the board's parent.
            backgroundBoard.transform.parent.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        public void HideBackgroundBlocker()
        {
            backgroundBoard.SetActive(false);
            isOpened = true;
        }

        public void ShowBackgroundBlocker()
        {
            backgroundBoard.SetActive(true);
            isOpened = false;
        }

        public void HidePortHole()
        {
            if(portHole != null)
            {              
                portHole.SetActive(false);
            }
        }

        public void ShowPortHole()
        {
            if (portHole != null)
            {
                portHole.SetActive(true);
            }
        }

        public void PlayTriggerEvent(string key)
        {
            // Events go through the GenericUnityEventTriggerHandler on the port hole, so an area
            // without a port hole gets no open, close or reset events.
            if (portHole != null)
            {
                portHole.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(key);
            }
        }

        public void HideText()
        {
            // Hides the whole container above countNumber; the value methods only toggle
            // countNumber's children.
            countNumber.transform.parent.gameObject.SetActive(false);
        }

        public void ShowText()
        {
            countNumber.transform.parent.gameObject.SetActive(true);
        }

        public void SetupText(int currentValue = 0)
        {
            // Child k of countNumber represents value k: only the child at currentValue is
            // activated. A value at or past childCount leaves every child hidden.
            for (int count = 0; count < countNumber.transform.childCount; count++)
            {
                if (count == currentValue)
                {
                    countNumber.transform.GetChild(count).gameObject.SetActive(true);
                }
                else
                {
                    countNumber.transform.GetChild(count).gameObject.SetActive(false);
                }
            }

            // A value of 0 is redrawn as 10, so child 10 is shown in place of child 0.
            if (currentValue == 0)
            {
                SetupText(10);
            }
        }

        public void UpdateText(int currenValue = 0)
        {
            // Converts the running total into the remaining count for this area. With a target of
            // 10, a total of 4 gives index 6. A total of 13 gives -3, plus 10, which is 7.
            int index = triggerCondition - currenValue;

            if (currenValue > triggerCondition)
            {
                index += triggerCondition;
            }

            for (int count = 0; count < countNumber.transform.childCount; count++)
            {
                if (count == index)
                {
                    countNumber.transform.GetChild(count).gameObject.SetActive(true);
                }
                else
                {
                    countNumber.transform.GetChild(count).gameObject.SetActive(false);
                }
            }
            
            // The index reaches 0 on the coin that meets the target, and the counter is hidden
            // then.
            if (index == 0)
            {
                HideText();
            }
        }

        public void ResetText()
        {
            // Makes the container visible and shows only child 10, the same display SetupText(0)
            // produces.
            countNumber.transform.parent.gameObject.SetActive(true);
            for (int count = 0; count < countNumber.transform.childCount; count++)
            {
                if (count == 10)
                {
                    countNumber.transform.GetChild(count).gameObject.SetActive(true);
                }
                else
                {
                    countNumber.transform.GetChild(count).gameObject.SetActive(false);
                }
            }
        }
    }
}
