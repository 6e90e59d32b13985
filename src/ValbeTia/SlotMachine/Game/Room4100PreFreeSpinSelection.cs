/*
 * Runs the pick game shown before free spins. When enabled in the FREE_PREGAME state, it prepares
 * the base jackpot game, splits the free-spin total count into one random amount per allowed pick
 * and resets the on-screen total. Each pick reveals the next amount in click order, counts the
 * total up with a tween and shows the jackpot tier sprite drawn from the handler. ShowJackpotWin
 * then plays two result sounds, starts pre free spin on the spin manager and opens the free-spin
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ValbeTia.Sound;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
	public class Room4100PreFreeSpinSelection : FlipThreeJackpotGame {

		public GameObject[] continueButton;
		#region Special Case MultipleSprite
		[Header("Special Case MultipleSprite")]
		public Sprite[] grandSprite;
		public Sprite[] majorSprite;
		public Sprite[] minorSprite;
		public Sprite[] miniSprite;
		#endregion
		public int[] totalFSWinResult;

		public int totalFSWin;
		public UnityEngine.UI.Text totalFSWinObj;

		public float delayProgressSprite = 2.0f;
		PopUpManagerV2 popUpManager;

        protected override void Awake()
        {
			base.Awake();
			// Pushes the panel to z -2000 and caches the popup manager once for ShowJackpotWin.
			transform.localPosition = new Vector3(0, 0, -2000);
			popUpManager = FindObjectOfType<PopUpManagerV2>();
		}

        protected override void OnEnable()
		{
			// Setup runs only in FREE_PREGAME and before base.OnEnable; in any other mode only the
			// base enable runs.
			if (spinManager.currentMode == MachineState.FREE_PREGAME)
			{
				int freeSpinType = ((Room4100SpinManager)spinManager).GetFreeSpinType();
				// The first argument is 4 minus the free-spin type, so type 1 gives 3 and type 3
				// gives 1.
				PrepareJackpotGame(4 - freeSpinType, 9, 3);
				int freeSpinTotalCount = spinManager.slotdata.freeSpinTotalCount;

                if (HelpManagerV3.GetInstance() != null)
                {
					HelpManagerV3.GetInstance().Show(6, true);
				}

				AddClickListener();

				audioManager.EnterBonus();

                totalFSWin = 0;
                totalFSWinObj.text = totalFSWin.ToString();

                // One amount per allowed click, read after the game has been prepared.
                totalFSWinResult = getNumbers(jackpotHandler.totalClickNeeded, freeSpinTotalCount);
            }

			base.OnEnable();
		}

        public int[] getNumbers(int count, int total)
        {
            int MIN = 1;
            // Nine picks cannot each be at least 1 when there are eight or fewer spins, so zero is
            // allowed and those picks show blank. At 20 or more the floor rises to a tenth of
            // total, so 35 gives 3.
            if (total <= 8 && count == 9)
                MIN = 0;
            if (total >= 20)
                MIN = total / 10;

            int MAX = total;

            int[] choiceArray = new int[count];
            int subtotal = 0;
            int leftLimit, rightLimit, leftover;
            System.Random rand = new System.Random();
            for (int i = 0; i < count; i++)
            {
                // Each value is bounded so that the remaining slots can still be filled. It is at
                // least the remainder minus MAX for every later slot and at most the remainder
                // minus MIN for every later slot. With count 3 and total 10, slot 0 picks from 1
                // to 8, say 5; slot 1 picks from 1 to 4, say 2; slot 2 is forced to 3. If count *
                // MIN exceeds total the bounds cross and Random.Next throws.
                leftover = total - subtotal - MAX * (count - 1 - i);
                leftLimit = leftover < MIN ? MIN : leftover;
                leftover = total - subtotal - MIN * (count - 1 - i);
                rightLimit = leftover > MAX ? MAX : leftover;
                choiceArray[i] = rand.Next(leftLimit, rightLimit + 1);        //upper bound of Next is exclusive
                subtotal += choiceArray[i];                              //update the subtotal
            }

            //shuffle the array
            int shuffleTimes = rand.Next(count * 5, count * 10);
            while (shuffleTimes-- > 0)
            {
                swap(ref choiceArray[rand.Next(0, count)], ref choiceArray[rand.Next(0, count)]);
            }
            return choiceArray;
        }

        public void swap(ref int item1, ref int item2)
        {
            int temp = item1;
            item1 = item2;
            item2 = temp;
        }

        protected override void SetSelectionChildrenIndex()
		{
			SetupSelection(0, -1, 1);
		}

        protected override void CollectableRespond(GameObject collectable)
		{
		}
        protected override void OnClickSelectionRespond(int index)
        {
            // Repeat clicks on a tile, and clicks after the last allowed pick, are ignored.
            if (selection[index].hasClicked || disableClick)
            {
                return;
            }
		
		    selection[index].hasClicked = true;

		    selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded;
			// Amounts are taken in click order, not by tile index, so the nth pick shows the nth
			// value from getNumbers.
			int resultIndex = clickCounter - 1;

			// A zero amount shows as empty text rather than 0.
			if (totalFSWinResult[resultIndex] == 0)
			{
				selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text = string.Empty;
			}
			else
			{
				selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text = (totalFSWinResult[resultIndex]).ToString();
			}

            // The previous total is captured before adding. Pending tweens on the text are
            // cancelled, so after a one-second delay the display counts from that value to the new
            // total over half a second.
            int pre_free = totalFSWin;
            totalFSWin += totalFSWinResult[resultIndex];
            LeanTween.cancel(totalFSWinObj.gameObject);
            LeanTween.delayedCall(totalFSWinObj.gameObject, 1, () =>
            {
                LeanTween.value(totalFSWinObj.gameObject, pre_free, totalFSWin, 0.5f).setOnUpdate((float v) =>
                {
                    totalFSWinObj.text = ((int)v).ToString();
                });
            });

            // The tier sprite arrays are indexed by tile, so each needs one entry per selection. A
            // type outside the four cases leaves the sprite unchanged.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            switch (collectableType)
			{
				case JackpotGameManagerV2.CollectableType.GRAND:
					selection[index].effect.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = grandSprite[index];
					break;

				case JackpotGameManagerV2.CollectableType.MAJOR:
					selection[index].effect.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = majorSprite[index];
					break;

				case JackpotGameManagerV2.CollectableType.MINOR:
					selection[index].effect.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = minorSprite[index];
					break;

				case JackpotGameManagerV2.CollectableType.MINI:
					selection[index].effect.transform.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = miniSprite[index];
					break;
			}

			ClickableRespond(selection[index].clickable);
            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            UpdateProgressionBar(collectableType);
        }
        protected override void EffectRespond(GameObject effect)
		{
			effect.SetActive(true);
		}
        protected override void ClickableRespond(GameObject clickable)
		{
            clickable.SetActive(false);
		}

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            return null;
            
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The original scale is saved before zeroing, so the collectable grows back to its own
            // size over half a second after the base shows it.
            Vector3 originalScale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0, 0, 0);
            base.ShowCollectableAtProgressionBar(collectable);
            LeanTween.scale(collectable, originalScale, 0.5f);
        }

        protected override void ResetGame()
		{
			base.ResetGame();
		}

        protected override IEnumerator ShowJackpotWin()
        {
            // Clicks are blocked first. Each of the two sounds waits winSoundPlayDelay, then
            // winSoundPlayDuration passes before free spins start and the popup shows.
            disableClick = true;
            yield return new WaitForSeconds(winSoundPlayDelay);
            audioManager.PlayMultiSfx(((Room4100AudioManager)audioManager).preFreeSpinEnd, audioManager.asMultiSource, false);

            yield return new WaitForSeconds(winSoundPlayDelay);
            audioManager.PlayMultiSfx(((Room4100AudioManager)audioManager).preFreeSpinResult, audioManager.asMultiSource, false);

            yield return new WaitForSeconds(winSoundPlayDuration);
            Debug.LogWarning("Finish");
            if (spinManager != null)
            {
                spinManager.DoPreFreeSpin(0);
            }
            if (popUpManager != null)
            {
                popUpManager.PlayFreeSpinPopup(false);
            }
            
        }
    }
}
