// Project class (was missing): the pick-one jackpot game: the player opens one piece, which shows the jackpot the server awarded; the other pieces are then revealed.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class PickOneJackpotGame : JackpotGameManagerV2
    {
        /// <summary>
        /// One pick decides the game, whatever click count the caller passes.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, 1);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            if (disableClick || selection == null || index < 0 || index >= selection.Length)
            {
                return;
            }

            selection[index].hasClicked = true;
            if (selection[index].buttonComponent != null)
            {
                selection[index].buttonComponent.onClick.RemoveAllListeners();
            }

            disableClick = true;
            clickCounter++;
            CollectableType type = (CollectableType)jackpotHandler.PickOneFromTheGame();
            RevealPiece(index, type);

            if (onClickClickableSfx != null && audioManager != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        /// <summary>
        /// After the pick, the unpicked pieces show the other prizes, one every unselectRevealInterval.
        /// </summary>
        public virtual IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].hasClicked)
                {
                    continue;
                }

                CollectableType type = (CollectableType)jackpotHandler.PickOneFromTheGame();
                if (selection[i].collectable != null && collectableSprite != null)
                {
                    Image image = selection[i].collectable.GetComponentInChildren<Image>();
                    if (image != null)
                    {
                        image.sprite = collectableSprite.GetSprite(type);
                    }
                }

                if (selection[i].clickable != null)
                {
                    ClickableRespond_UnSelect(selection[i].clickable);
                }

                if (selection[i].collectable != null)
                {
                    CollectableRespond_UnSelect(selection[i].collectable);
                }

                if (selection[i].effect != null)
                {
                    EffectRespond_UnSelect(selection[i].effect);
                }

                if (unselectRevealSfx != null && audioManager != null)
                {
                    audioManager.PlaySfx(unselectRevealSfx);
                }

                yield return new WaitForSeconds(unselectRevealInterval);
            }
        }

        /// <summary>
        /// The picked piece is the won jackpot: a room that shows it from jackpotType without drawing
        /// it has its draw taken here, so the other pieces get the other prizes.
        /// </summary>
        protected override void CheckJackpotWin()
        {
            if (disableClick && !jackpotHandler.isWin())
            {
                jackpotHandler.PickOneFromTheGame();
            }

            base.CheckJackpotWin();
        }

        /// <summary>
        /// The win is shown once the other pieces have been revealed.
        /// </summary>
        protected override IEnumerator ShowJackpotWin()
        {
            int others = 0;
            if (selection != null)
            {
                foreach (GameSpaceObject space in selection)
                {
                    if (!space.hasClicked)
                    {
                        others++;
                    }
                }
            }

            yield return new WaitForSeconds(unselectRevealDelay + unselectRevealInterval * others + winSoundPlayDelay);
            DoJackpotWinHandler();
        }
    }
}
