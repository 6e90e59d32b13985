/*
 * Runs a pick-one bonus round. The bonusAmount already in slotdata is what the chosen object
 * reveals, whichever object is clicked. Awake wires one button listener per selectable object and
 * fills selectableText in the same order. EnterBonusMode shows the objects, draws one random
 * multiplier per object and waits for the help overlay to close. A click shows the real amount,
 * blocks further picks and, after clickEffectAnimationTime, reveals the other objects one by one
 * with multiplier times totalBet values. The characters then play and the game ends. ExitBonusMode
 * moves the game off-screen, clears bonusAmount and resets after the fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room3200BonusGame : SM_BaseBonusManager
    {
        private int amount;
        private float fadeInTime;
        public GameObject[] selectableObj;
        public List<tk2dTextMesh> selectableText;
        public List<int> listRandomAmount;
        private int selectedIndex;
        public GameObject[] animateCharacter;
        public int amountDivide;
        public float clickEffectAnimationTime = 2.3f;
        public GameObject blocker;
        private Room3200AudioManager audioManager;
        public AudioClip buttonClickSfx;

        void Awake()
        {
            AssignObject();
            audioManager = FindObjectOfType<Room3200AudioManager>();
        }
        public override IEnumerator EnterBonusMode()
        {
            // Moves the game to the origin; ExitBonusMode puts it back at x = -500.
            this.gameObject.transform.localPosition = Vector3.zero;
            HelpManagerV1.GetInstance().Show(8, true);
            // Clears the blocker set by a previous PerformClick so objects are clickable again.
            blocker.SetActive(false);
            for (int i = 0; i < selectableObj.Length; i++)
            {
                selectableObj[i].SetActive(true);
            }
            for (int i = 0; i < animateCharacter.Length; i++)
            {
                animateCharacter[i].GetComponent<Animator>().Play("idle");
            }
            // Fills listRandomAmount before any click, since RevealOtherObj reads it.
            RandomAmount();
            amount = spinManager.slotdata.bonusAmount;
            FadeInGame();
            // Waits fadeInTime plus one second, then waits frame by frame while the help shown
            // above is open, then one more second.
            yield return new WaitForSeconds(fadeInTime + 1f);
            while (SM_TopUIBarManager.Instance.inHelp)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(1f);
        }

        public override void EndBonusGame(float delay = 0f)
        {
            base.EndBonusGame(delay);
        }

        public override void ExitBonusMode()
        {
            // The empty update makes this tween a timer. On completion it resets the objects,
            // clears inChecking, shows the play controls and returns the audio to default.
            LeanTween.value(this.gameObject, 1f, 0f, fadeInTime)
                .setOnUpdate((float value) => { }).setOnComplete(() =>
                {
                    ResetGame();
                    spinManager.inChecking = false;
                    SM_PlayControllerManager.Show(true);
                    audioManager.EnterDefault();
                });

            this.gameObject.transform.localPosition = new Vector3(-500, 0, 0);
            // Clears the awarded amount so a later entry does not reuse it.
            spinManager.slotdata.bonusAmount = 0;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(false);
        }

        void FadeInGame()
        {
        }


        public void ResetGame()
        {
            for (int i = 0; i < selectableObj.Length; i++)
            {
                selectableObj[i].SetActive(false);
                selectableText[i].text = "0";
                selectableText[i].color = Color.white;
                selectableText[i].scale = new Vector2(0.2f, 0.2f);
                // Staggers idle animation speeds by index: object 0 runs at 0.6, object 2 at 0.8.
                selectableObj[i].GetComponent<Animator>().speed = 0.6f + (i * 0.1f);
            }
            // Cleared here because RandomAmount appends, so the list would otherwise grow each
            // round.
            listRandomAmount.Clear();
            for (int i = 0; i < animateCharacter.Length; i++)
            {
                animateCharacter[i].GetComponent<Animator>().Play("idle");
            }
        }

        public void RandomAmount()
        {
            for (int i = 0; i < selectableObj.Length; i++)
            {
                // Integer Range excludes the upper bound, so each multiplier is 10 through 20.
                listRandomAmount.Add(UnityEngine.Random.Range(10, 21));
            }
        }

        void AssignObject()
        {
            for (int i = 0; i < selectableObj.Length; i++)
            {
                // Copies the loop variable so each listener passes its own object's index.
                var index = i;

                selectableText.Add(selectableObj[i].GetComponentInChildren<tk2dTextMesh>());
                selectableObj[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { PerformClick(index); });
            }
        }


        public void PerformClick(int i)
        {
            audioManager.PlayMultiSfx(buttonClickSfx,audioManager.asMultiSource);
            // Blocks further clicks until the next EnterBonusMode hides the blocker.
            blocker.SetActive(true);
            selectedIndex = i;
            selectableObj[selectedIndex].GetComponent<Animator>().Play("click");
            selectableObj[selectedIndex].GetComponent<Animator>().speed = 1;
            // The clicked object always shows the awarded bonusAmount, not a random value.
            selectableText[selectedIndex].text = amount.ToString(AMOUNT_FORMAT);
            selectableText[selectedIndex].scale = new Vector2(0.2f, 0.2f);
            LeanTween.delayedCall(selectableObj[selectedIndex], clickEffectAnimationTime, () =>
            {
                RevealOtherObj();
            });
        }

        void RevealOtherObj()
        {
            int j = 0;
            for (int i = 0; i < selectableObj.Length; i++)
            {
                if (i != selectedIndex)
                {
                    j += 1;
                    // j is incremented before use, so with five objects the four others read
                    // entries 1 to 4 and are delayed 0.5 to 2.0 seconds. With totalBet 500 and
                    // multiplier 14 the text shows the value 7000 in AMOUNT_FORMAT.
                    selectableText[i].text = (listRandomAmount[j] * spinManager.slotdata.totalBet).ToString(AMOUNT_FORMAT);
                    
                    StartCoroutine(RevealOtherObjIenumerator(selectableObj[i], selectableText[i], j * 0.5f));
                }
            }
            // Fires half a second after the last reveal; with j = 4 that is 2.5 seconds. The game
            // then ends two seconds later.
            LeanTween.delayedCall(this.gameObject, (j * 0.5f + 0.5f), () => {
                for (int i = 0; i < animateCharacter.Length; i++)
                {
                    animateCharacter[i].GetComponent<Animator>().Play("play");
                }
                audioManager.BonusSkeletonSfx();
                EndBonusGame(2f);
            });
        }

        IEnumerator RevealOtherObjIenumerator(GameObject obj, tk2dTextMesh text, float time)
        {
            yield return new WaitForSeconds(time);
            // After its delay, each revealed object turns grey and plays its stop animation at
            // normal speed.
            text.color = Color.grey;
            obj.GetComponent<Animator>().Play("stop");
            obj.GetComponent<Animator>().speed = 1;
            text.color = Color.gray;
        }

    }
}
