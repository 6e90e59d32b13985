/*
 * Drives the pre-free-spin pick game. When enabled in free-spin mode, it prepares a game of size 9
 * and splits the free-spin total into one random share per allowed click. It also shows an
 * instruction overlay for two seconds before the selections appear. Each click reveals that
 * click's share, counts the on-screen total up, shows a randomly drawn tier gem and advances the
 * progression bar. The click counter both indexes the shares and stops input at totalClickNeeded.
 * ShowJackpotWin plays the closing sounds, then starts free spins and the popup; ResetGame
 * restores the overlay and hides the gems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game {
    public class Room5200PreFreeSpinSelection : FlipThreeJackpotGame {
        public GameObject[] continueButton;
        [Header("Special Case MultipleSprite")]
        public Sprite[] grandSprite;
        public Sprite[] majorSprite;
        public Sprite[] minorSprite;
        public Sprite[] miniSprite;
        public int[] totalFSWinResult;
        public int totalFSWin;
        public tk2dTextMesh totalFSWinObj;
        private PopUpManagerV2 popUpManager;
        public float delayProgressSprite = 2.0f;

        public GameObject instructions;
        public GameObject teeth_selections;

        protected override void Awake() {
            base.Awake();
            transform.localPosition = new Vector3(0, 0, -2000);

            // get popup manager
            popUpManager = FindObjectOfType<PopUpManagerV2>();
        }

        protected override void OnEnable() {
            if (spinManager.currentMode == SpinManager.Mode.FreeSpin) {
                // The jackpot type passed is 4 minus the room's free-spin type, so type 1 gives 3.
                // The shares below read jackpotHandler.totalClickNeeded after this preparation.
                PrepareJackpotGame(4 - ((Room5200SpinManager)spinManager).GetFreeSpinType(), size: 9); // size = total scatter symbol this spin
                int totalFS = spinManager.slotdata.freeSpinTotalCount;
                AddClickListener();
                audioManager.EnterBonus();

                int total = 0;
                string w = string.Empty;
                // The on-screen total starts at zero and only rises as clicks reveal their shares.
                totalFSWin = 0;
                totalFSWinObj.text = totalFSWin.ToString();
                // Draws one share per allowed click; the shares sum to totalFS, so revealing every
                // pick shows the full free-spin count.
                totalFSWinResult = getNumbers(jackpotHandler.totalClickNeeded, totalFS);
                for (int k = 0; k < totalFSWinResult.Length; k++) {
                    w = w + "/" + totalFSWinResult[k];
                    total += totalFSWinResult[k];
                }

                // enable instructions and disable teeth selections
                if (teeth_selections != null && instructions != null) {
                    // Selections start invisible behind the instructions. After two seconds the
                    // delayed call swaps the alphas and stops the instructions blocking raycasts,
                    // so clicks can reach the selections.
                    teeth_selections.GetComponent<CanvasGroup>().alpha = 0;
                    instructions.GetComponent<CanvasGroup>().alpha = 1;

                    // will be called when tooltip done
                    LeanTween.delayedCall(instructions, 2f, () => {
                        teeth_selections.GetComponent<CanvasGroup>().alpha = 1;
                        instructions.GetComponent<CanvasGroup>().alpha = 0;
                        instructions.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    });
                }
            }
            // Base enabling runs after the free-spin setup, and it runs on its own outside
            // free-spin mode.
            base.OnEnable();
        }

        /// <summary>
        /// Splits total into count random integers, each between min and max, that add up to total,
        /// then shuffles them. Each draw is limited so the remaining slots can still be filled:
        /// with count 3 and total 10, the first value comes from 1..8 (say 5), the second from 1..4
        /// (say 3), and the last is forced to 2. The ranges stay non-empty only while count × min
        /// is at most total.
        /// </summary>
        public int[] getNumbers(int count, int total) {
            int min = 1;
            // Nine picks sharing eight or fewer spins cannot each hold at least one, so zeros are
            // allowed; those picks show as blank text.
            if (total <= 8 && count == 9) {
                min = 0;
            }
            // For large totals each share is at least a tenth of the total, so a total of 25 gives
            // a minimum of 2.
            if (total >= 20) {
                min = total / 10;
            }
            int max = total;
            int[] lotto = new int[count];
            int ss = 0;
            System.Random rand = new System.Random();
            for (int j = 0; j < count; j++) {
                int temp = total - ss - max * (count - 1 - j);
                int rangeMin = temp < min ? min : temp;
                temp = total - ss - min * (count - 1 - j);
                int rangeMax = temp > max ? max : temp;
                lotto[j] = rand.Next(rangeMin, rangeMax + 1);
                ss += lotto[j];
            }
            // Makes between 5×count and 10×count−1 random swaps, mixing away the order of the
            // sequential draw, where earlier values get the widest ranges.
            int rnd = rand.Next(count * 5, count * 10);
            while (rnd-- > 0) {
                swap(ref lotto[rand.Next(0, count)], ref lotto[rand.Next(0, count)]);
            }
            return lotto;
        }

        public void swap(ref int item1, ref int item2) {
            int temp = item1;
            item1 = item2;
            item2 = temp;
        }

        protected override void SetSelectionChildrenIndex() {
            // apply effect, clicked object and selection on which layer
            SetupSelection(0, -1, 1);
        }

        protected override void CollectableRespond(GameObject collectable) {
            return; 
        }

        protected override void OnClickSelectionRespond(int index) {
            // Ignores repeat clicks on a revealed selection and any click after the limit has been
            // reached.
            if (selection[index].hasClicked || disableClick) {
                return;
            }

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // clickCounter is one-based after this increment, so this click's share is
            // totalFSWinResult[clickCounter - 1]. Reaching totalClickNeeded blocks further clicks.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded;

            // A zero share is shown as blank text rather than as 0.
            if (totalFSWinResult[clickCounter - 1] == 0) {
                selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text =
                    string.Empty;
            }
            else {
                selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text =
                    totalFSWinResult[clickCounter - 1].ToString();
            }

            int pre_free = totalFSWin;
            totalFSWin += totalFSWinResult[clickCounter - 1];
            // Cancelling tweens on the text object drops any pending count-up from an earlier
            // click. The new count-up starts one second later and runs for half a second, from the
            // total before this click to the new total.
            LeanTween.cancel(this.totalFSWinObj.gameObject);
            LeanTween.delayedCall(this.totalFSWinObj.gameObject, 1f, () => {
                ((Room5200AudioManager)audioManager)
                    .PlayBonusFSpinCountUpSfx();
            
                LeanTween.value(this.totalFSWinObj.gameObject, pre_free, totalFSWin, 0.5f).setOnUpdate((float v) => {
                    this.totalFSWinObj.text = ((int)v).ToString();
                });
            });

            // The gem tier is drawn independently of the free-spin share and set as the override
            // sprite on the effect's first child. A value outside the four tiers leaves the sprite
            // unchanged but the child is still shown.
            JackpotGameManagerV2.CollectableType pickOne =
                (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            Color m_color = Color.white;
            switch ((int)pickOne) {
                case (int)JackpotGameManagerV2.CollectableType.Grand:
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite =
                        collectableSprite.grandSprite;
                    break;
                case (int)JackpotGameManagerV2.CollectableType.Major:
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite =
                        collectableSprite.majorSprite;
                    break;
                case (int)JackpotGameManagerV2.CollectableType.Minor:
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite =
                        collectableSprite.minorSprite;
                    break;
                case (int)JackpotGameManagerV2.CollectableType.Mini:
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite =
                        collectableSprite.miniSprite;
                    break;
            }
            
            selection[index].effect.transform.GetChild(0).gameObject.SetActive(true);

            ((Room5200AudioManager)audioManager).PlayBonusClickSfx();
            // The clicked object hides after 0.32 s, the same delay EffectRespond uses for the hit
            // sound.
            LeanTween.delayedCall(gameObject, 0.32f, () => {
                ClickableRespond(selection[index].clickable);
            });

            if (selection[index].effect != null) {
                EffectRespond(selection[index].effect);
            }

            UpdateProgressionBar(pickOne);
            
        }

        protected override void EffectRespond(GameObject effect) {
            effect.SetActive(true);
            LeanTween.delayedCall(gameObject, 0.32f, () => {
                ((Room5200AudioManager)audioManager).PlayBonusHitTargetSfx();
            });
        }

        protected override void ClickableRespond(GameObject clickable) {
            clickable.SetActive(false);
        }

        /// <summary>
        /// Returns null, so no effect object is created at the progression bar.
        /// </summary>
        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position) {
            return null;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable) {
            // Saves the collectable's scale, collapses it to zero for the base show, then tweens
            // it back over 0.5 s so it pops in.
            var newScale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowCollectableAtProgressionBar(collectable);
            ((Room5200AudioManager)audioManager).PlayBonusCollectSfx();
            LeanTween.scale(collectable, newScale, 0.5f);
        }

        protected override void ResetGame() {
            // Hides every revealed gem sprite so the next round starts with bare selections.
            foreach (var item in selection) {
                item.effect.transform.GetChild(0).gameObject.SetActive(false);
            }

            // disable teeth selections and enable instructions
            if (teeth_selections != null) {
                teeth_selections.GetComponent<CanvasGroup>().alpha = 0;
            }
            if (instructions != null) {
                instructions.GetComponent<CanvasGroup>().alpha = 1;
                // Restores raycast blocking, so the overlay again keeps clicks off the selections
                // until the delayed call in OnEnable releases it.
                instructions.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }

            base.ResetGame();

        }

        protected override IEnumerator ShowJackpotWin() {
            // Locks input first. It then waits winSoundPlayDelay before each of the two closing
            // sounds and winSoundPlayDuration after the second, before free spins start and the
            // popup appears.
            disableClick = true;
            yield return new WaitForSeconds(winSoundPlayDelay);
            audioManager.PlayMultiSfx(((Room5200AudioManager)audioManager).preFreeSpinEnd, audioManager.asMultiSource);
            yield return new WaitForSeconds(winSoundPlayDelay);
            audioManager.PlayMultiSfx(((Room5200AudioManager)audioManager).preFreeSpinResult, audioManager.asMultiSource);
            yield return new WaitForSeconds(winSoundPlayDuration);
            // won
            if (spinManager != null) {
                spinManager.DoPreFreeSpin(0);
            }

            if (popUpManager != null) {
                popUpManager.PlayFreeSpinPopup(false);
            }
        }
    }
}
