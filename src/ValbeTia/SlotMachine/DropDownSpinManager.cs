/*
 * A spin manager where symbols drop out of view and new ones drop in, instead of rolling reels.
 * StartReelAnimation hides popups and calls LoadViewOutside. That stops the icon animations and
 * runs ReelSymbolsClearUp, which tweens each symbol down to local y -2 in arrNumbersStyle order.
 * The last tween's completion runs MoveToTop, which lifts every symbol to y 2 and sets inTop.
 * StopReelAnimation and PrepareInstantStop run LoadViewInside, which waits for inTop;
 * ReelSymbolsFillup then tweens each symbol back to its default local y and clears inSpinning and
 * inTop. A slot machine implementing ICustomDropDown replaces both motions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using ValbeTia.Slot;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class DropDownSpinManager : SpinManager
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the field name arrReels.
        /// </summary>
        [FormerlySerializedAs("arrReels")]
        [SerializeField]
        private GameObject[] dropDownReelSymbols;
        /// <summary>
        /// Filled in Start, index-aligned with dropDownReelSymbols. The fill-up tweens each symbol
        /// back to the y stored here.
        /// </summary>
        private Vector3[] dropDownReelSymbolsDefaultPosition;

        private float buttonPosition;
        public bool inTop;

        public GameObject[] slotSymbols;

        int[] arrNumbersTop = { 11, 6, 1, 12, 7, 2, 13, 8, 3, 14, 9, 4, 15, 10, 5 };
        int[] arrNumbersLeft = { 1, 6, 11, 2, 7, 12, 3, 8, 13, 4, 9, 14, 5, 10, 15 };
        int[] arrNumbersRight = { 5, 10, 15, 4, 9, 14, 3, 8, 13, 2, 7, 12, 1, 6, 11 };
        /// <summary>
        /// One-based symbol indices in the order symbols move: 11–15, then 6–10, then 1–5
        /// (zero-based 10–14, 5–9, 0–4). dropDownReelSymbols needs at least 15 entries.
        /// </summary>
        int[] arrNumbersStyle = { 11, 12, 13, 14, 15, 6, 7, 8, 9, 10, 1, 2, 3, 4, 5 };

        [SerializeField]
        private float positionMovementDelta = 4f;

        protected override void Start()
        {
            base.Start();
            dropDownReelSymbolsDefaultPosition = new Vector3[dropDownReelSymbols.Length];
            for (int i = 0; i < dropDownReelSymbols.Length; i++)
            {
                dropDownReelSymbolsDefaultPosition[i] = dropDownReelSymbols[i].transform.localPosition;
            }

        }

        public void StartSpinSelectedIcon()
        {
            ResetDisplay();
            StartReelAnimation(Type.Spin);
        }

        /// <summary>
        /// Works only when not spinning or checking. It sets lineBet to 100 and totalLines to 20,
        /// recalculates the total bet, then requests a spin.
        /// </summary>
        public void MaximumBet()
        {
            if (!inSpinning && !inChecking)
            {
                slotdata.lineBet = 100;
                slotdata.totalLines = 20;
                CalTotalBet();

                StartCoroutine(GetSpinInfo(Type.Spin, 0));
            }
        }

        protected override IEnumerator StopReelAnimation()
        {
            yield return StartCoroutine(LoadViewInside(0.1f));
        }

        /// <summary>
        /// Drops the new symbols in with no gap between them, but still only after the clear-out
        /// has reached the top.
        /// </summary>
        public override void PrepareInstantStop(Type spinType)
        {
            inSpinning = false;
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            SM_PlayControllerManager.DisableSpinButton();
            StartCoroutine(LoadViewInside(0f));
            StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Icons are assigned by index, so SymbolsList needs at least slotSymbols.Length entries.
        /// </summary>
        public override void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false)
        {
            Debug.Log("this is autospin? " + isAutoSpin + "; All at top, symbol list size is: " + SymbolsList.Count);

            for (int i = 0; i < slotSymbols.Length; i++)
            {
                slotSymbols[i].GetComponent<SlotIconManager>().Icon = SymbolsList[i];
            }

            if (isAutoSpin && !inSpinning)
            {
                ShowStopBtn();
            }
        }

        public override void StartReelAnimation(Type spinType)
        {
            SM_TopUIBarManager
                .Instance
                .HideAllPopUp();

            LoadViewOutside();
        }

        protected override void StartReelWild301Animation()
        {
            for (int i = 0; i < slotSymbols.Length; i++)
            {
                slotSymbols[i]
                    .GetComponent<SM_DropDownReelManager>()
                    .ShowFreeSpinWild();
            }

        }

        protected virtual void ShowStopBtn()
        {
            SM_PlayControllerManager.ShowStopButton();
        }

        IEnumerator PressEffect(GameObject PressObject)
        {
            PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            yield return new WaitForSeconds(0.1f);
            PressObject.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        }

        public void LoadViewOutside()
        {
            StartCoroutine(ReelSymbolsClearUp(0.1f));

            for (int i = 0; i < slotSymbols.Length; i++)
            {
                slotSymbols[i].GetComponent<SlotIconManager>().StopIcon();
            }
        }

        /// <summary>
        /// `yield return true` waits one frame per check. A custom ClearingSymbols that never calls
        /// MoveToTop would leave this loop waiting.
        /// </summary>
        public IEnumerator LoadViewInside(float waitTime = 0)
        {
            //waiting until symbol go to top so that inside() can be handle,
            //since out() and inside() is using same variables.
            while (!inTop)
            {
                yield return true;
            }
            StartCoroutine(ReelSymbolsFillup(waitTime));
        }

        IEnumerator ReelSymbolsFillup(float waitTime)
        {
            // Each symbol's fall takes half of SpinAnimationTime(true).
            float speed = SpinAnimationTime(true) / 2;
            float customWaitTime = waitTime;
            for (int i = 0; i < arrNumbersStyle.Length; i++)
            {
                // Waits before each symbol starts. With waitTime 0.1, the 15 symbols start 0.1 s
                // apart, and the last one starts at 1.5 s.
                yield return new WaitForSeconds(customWaitTime);

                int targetIndex = arrNumbersStyle[i] - 1;

                GameObject tempObj = dropDownReelSymbols[arrNumbersStyle[i] - 1];
                float targetPoint = dropDownReelSymbolsDefaultPosition[targetIndex].y;

                bool isLastOne = i == arrNumbersStyle.Length - 1;

                if (currentSlotMachine is ICustomDropDown)
                {
                    customWaitTime = 0;
                    // The custom drop-in returns the wait before the next symbol; only the first
                    // wait comes from waitTime.
                    customWaitTime = (currentSlotMachine as ICustomDropDown)
                        .DropInSymbol(tempObj, arrNumbersStyle[i], isLastOne, targetPoint);
                    continue;
                }

                // Only the last symbol's landing plays the stop-reel sound.
                if (isLastOne)
                {
                    LeanTween
                        .moveLocalY(tempObj, targetPoint, speed)
                        .setOnComplete ( () => SM_AudioManager.Instance.PlayStopReelSound() );
                }
                else
                {
                    LeanTween.moveLocalY(tempObj, targetPoint, speed);
                }
            }

            // The last tween started just before this, so waiting one more fall time means every
            // symbol has landed before the flags are cleared.
            yield return new WaitForSeconds(speed);
            inSpinning = false;
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            // Cleared so the next LoadViewInside waits for the next clear-out to reach the top.
            inTop = false;
        }

        IEnumerator ReelSymbolsClearUp(float waitTime)
        {
            float speed = SpinAnimationTime(true) / 2;

            // The custom clearing receives all the symbols and MoveToTop as its callback. It must
            // call that callback, or the fill-up never starts.
            if (currentSlotMachine is ICustomDropDown)
            {
                Debug.Log("<color=pink>Applying Custom Drop Down Effect.</color>");
                (currentSlotMachine as ICustomDropDown)
                    .ClearingSymbols(dropDownReelSymbols, MoveToTop);

                yield break;
            }

            for (int i = 0; i < arrNumbersStyle.Length; i++)
            {
                yield return new WaitForSeconds(waitTime);
                int targetIndex = arrNumbersStyle[i] - 1;
                GameObject tempObj = dropDownReelSymbols[targetIndex];
                float targetPosition = dropDownReelSymbolsDefaultPosition[targetIndex].y - positionMovementDelta;

                if (i == arrNumbersStyle.Length-1)
                {
                    // All tweens take the same time and start in order, so the last one finishes
                    // last and MoveToTop runs after every symbol is down.
                    LeanTween
                        .moveLocalY(tempObj, -2, speed)
                        .setOnComplete(MoveToTop);
                }
                else
                {
                    LeanTween.moveLocalY(tempObj, -2, speed);
                }
            }
        }


        /// <summary>
        /// Sets each symbol's world position to y 2 while keeping its own world x and z.
        /// ReelSymbolsFillup later tweens the local y back to the default, then inTop signals that
        /// the drop-in may begin.
        /// </summary>
        private void MoveToTop()
        {
            for (int i = 0; i < arrNumbersStyle.Length; i++)
            {
                Vector3 newPosition = transform.localPosition;

                int targetIndex = arrNumbersStyle[i] - 1;
                GameObject tempObj = dropDownReelSymbols[targetIndex];

                newPosition.y = 2;
                newPosition.x = tempObj.transform.position.x;
                newPosition.z = tempObj.transform.position.z;
                tempObj.transform.position = newPosition;
            }
            inTop = true;
        }
    }

}
