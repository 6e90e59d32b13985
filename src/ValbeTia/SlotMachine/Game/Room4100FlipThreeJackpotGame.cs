/*
 * Runs a pick-style jackpot bonus game for room 4100 on top of FlipThreeJackpotGame.
 * InitializeJackpot finishes at once on invalid input; otherwise it prepares a 12-tile board
 * needing 3 picks, precomputes per-pick amounts that add up to the jackpot, plays the intro and
 * fades the canvas in over 1 s. Each click hides the tile and reveals the next precomputed amount.
 * The click after the last needed one plays "Die", the game-over sound and the delayed damage
 * effect, then calls CheckJackpotWin. Several base hooks are overridden to do nothing, so no
 * progress bar or collectable display is shown.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Game{

    public class Room4100FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        public GameObject[] continueButton;

        public GameObject dmgEffect;

        public AudioClip jackpotGameOverSfx;

        public float delayProgressSprite = 2f;
        public float delayDmgEffect = 1f;

        protected override void Awake()
        {
            base.Awake();

            // Starts invisible and stays that way until InitializeJackpot fades it in.
            GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector3(0, 0, -2000f);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // A jackpot type of -1 or a non-positive amount skips the game and reports completion
            // immediately.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

			HelpManagerV3.GetInstance ().Show (8, true);
			
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;

            onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType, 12, 3);

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx, null, false);
            }

            audioManager.EnterJackpot();

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);

            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0, 1, 1f)
                .setOnUpdate((float alpha) => {
                    gameObject.GetComponent<CanvasGroup>().alpha = alpha;
                });
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, -1, 1);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            return;
        }

        protected override void ResetProgressionBar()
        {
            return;
        }

        protected override void OnClickSelectionRespond(int index)
        {
            if (selection[index].hasClicked || disableClick)
            {
                return;
            }

            selection[index].hasClicked = true;
            // Removing the listeners, together with the hasClicked check above, means each tile
            // counts only once.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            clickCounter++;
            // Example: if totalClickNeeded is 3, clicks 1 to 3 reveal winResult[0] to
            // winResult[2], and the 4th click ends the game.
            disableClick = clickCounter == jackpotHandler.totalClickNeeded + 1;

            JackpotGameManagerV2.CollectableType collectable = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);

                if (disableClick)
                {
                    audioManager.PlaySfx(jackpotGameOverSfx, null, false);
                }
                else
                {
                    if (onClickClickableSfx != null)
                    {
                        audioManager.PlaySfx(onClickClickableSfx, null, false);
                    }
                }
            }

            // With the overrides below, this only triggers CheckJackpotWin once disableClick is
            // true.
            UpdateProgressionBar(collectable);
        }
        public long[] winResult;
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // Reads jackpotHandler.totalClickNeeded after the base call has prepared the game.
            winResult = getNumbers(jackpotHandler.totalClickNeeded, jackpotWinAmount);
        }
        /// <summary>
        /// Splits total into count parts that add up to total and lie between total/10 and total.
        /// Each part's range is narrowed so the remaining parts can still fit; the last part
        /// therefore equals the remainder. Example with total 1000 and count 3 (minimum 100): the
        /// first part is drawn from 100–800, say 500; the second from 100–400, say 300; the third
        /// is forced to 200. Random swaps then shuffle the order.
        /// </summary>
        long[] getNumbers(int count, long total)
        {
            long minSingleNumber = 1;
            minSingleNumber = total / 10;
            if (minSingleNumber < 0) minSingleNumber = 1;
            long maxSingleNumber = total;

            long[] numbers = new long[count];

            long sumNumbers = 0;

            long minTemp, maxTemp, tempNumber;

            System.Random newRandom = new System.Random();

            for (int i = 0; i < count; i++)
            {
                tempNumber = total - sumNumbers - maxSingleNumber * (count - 1 - i);
                minTemp = tempNumber < minSingleNumber ? minSingleNumber : tempNumber;

                tempNumber = total - sumNumbers - minSingleNumber * (count - 1 - i);
                maxTemp = tempNumber > maxSingleNumber ? maxSingleNumber : tempNumber;

                // NextDouble is below 1, so the truncated offset is at most maxTemp − minTemp and
                // the result stays within [minTemp, maxTemp].
                numbers[i] = minTemp + (long)(newRandom.NextDouble() * (maxTemp - minTemp + 1));
                sumNumbers += numbers[i];
            }

            // The upper bound of Next is exclusive, so there are between 5×count and 10×count−1
            // swaps.
            int swapTimes = newRandom.Next(count * 5, count * 10);

            while (swapTimes-- > 0)
            {
                swap(ref numbers[newRandom.Next(0, count)], ref numbers[newRandom.Next(0, count)]);
            }
            return numbers;
        }
        void swap(ref long item1, ref long item2)
        {
            long temp = item1;
            item1 = item2;
            item2 = temp;
        }
        protected override void EffectRespond(GameObject effect)
        {
            base.EffectRespond(effect);
            if (disableClick)
            {
                effect.GetComponent<Animator>().Play("Die");
                LeanTween.delayedCall(dmgEffect, delayDmgEffect, () => { dmgEffect.SetActive(true); });
            }
            else
            {
                // clickCounter has already been incremented, so click n shows winResult[n−1].
                effect.transform.Find("JackpotWinText").GetComponent<tk2dTextMesh>().text = winResult[clickCounter - 1].ToString("###,###,###,##0");
            }
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            return;
        }

        public override void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            return;
        
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // The base response is replaced: the clicked tile is simply hidden.
            clickable.SetActive(false);
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            if (disableClick)
            {
                CheckJackpotWin();
            }
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            // Hides the damage effect that the final click turned on, so the next game starts
            // without it.
            dmgEffect.SetActive(false);
        }

	}
}
