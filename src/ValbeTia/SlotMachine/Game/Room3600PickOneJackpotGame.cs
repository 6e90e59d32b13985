/*
 * Pick-one jackpot game in which the selectable items are fish that keep swimming left and right
 * through LeanTween loops. InitializeJackpot either calls the finish callback straight away or
 * fades the canvas group in, stores the jackpot arguments and calls PrepareJackpotGame. That
 * method shows the help panel, runs the base preparation, then cancels old fish tweens and starts
 * new ones. A click marks the item, asks jackpotHandler for the picked type and shows its category
 * sprite. It then plays the click animation, which also stops every fish, before CheckJackpotWin.
 * ShowJackpotWin plays a sound and shows the popup before handing over to the base coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils.UI;
using ValbeTia.SlotMachine.Thune;

namespace ValbeTia.SlotMachine.Game{
    public class Room3600PickOneJackpotGame : PickOneJackpotGame
    {
        public GameObject PopupObj;
        public GameObject categeoryObj;
        public AudioClip winPopUpSfx;

        public float idleAnimationDistanceX = 6f;
        public float destinationX = 5f;
        public float destinationTimeMin = 2f;
        public float destinationTimeMax = 3f;


        protected override void Awake()
        {
            base.Awake();
            // The canvas group starts fully transparent, so nothing is visible until
            // InitializeJackpot fades it in.
            this.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
        }
        #region Super Class's Method
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            HelpManagerV3.GetInstance().Show((int)HelpManagerV3.PanelIds.JackpotGame, true);

            base.PrepareJackpotGame( jackpotType,  size , clickNeeded );
            // Old tweens are cancelled before new ones start. Because StartDirection starts a
            // fresh tween from each onComplete, cancelling is the only thing that ends a fish's
            // loop, and skipping it would leave two loops on one fish.
            StopAllFish();
            FishStartMoving();
        }

        public void StopAllFish()
        {
			for (int i = 0; i < selection.Length; i++) {
				LeanTween.cancel(selection[i].clickable);
			}
        }

        public void FishStartMoving()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so the result is 0 or
                // 1. About half the fish head to -destinationX first, and their sprite is mirrored
                // to face that way.
                int random = Random.Range(0, 2);
                float rangeX = destinationX;

                if (random == 1)
                {
                    rangeX = -destinationX;
                    //flip the spirit
                    selection[i].clickable.transform.localScale = new Vector2(-selection[i].clickable.transform.localScale.x,selection[i].clickable.transform.localScale.y);
                }

                /*randomize animation start time*/
                selection[i].clickable.GetComponent<Animator>().Play("Idle", 0, Random.Range(0.0f,1f));
                // The idle animation starts at a random normalized time, so the fish do not
                // animate in sync.
                StartDirection(selection[i].clickable, rangeX);

            }
        }

        /// <summary>
        /// Tweens fish to _destX, then reverses the target and mirrors the sprite, looping until
        /// LeanTween.cancel runs on fish.
        /// </summary>
        public void StartDirection(GameObject fish,float _destX)
        {
            //random move X time
            float moveXTime = Random.Range(destinationTimeMin, destinationTimeMax);

            //move to opponent direction
            LeanTween.moveLocalX(fish, _destX, moveXTime).setOnComplete(() =>{
                // The target is negated on each leg, for example 5, then -5, then 5. Each leg also
                // draws a new duration between destinationTimeMin and destinationTimeMax, and the
                // sprite is mirrored to face the new way.
                _destX = -_destX;
                StartDirection(fish, _destX);
                fish.transform.localScale = new Vector2(-fish.transform.localScale.x, fish.transform.localScale.y);
            });
        }


        #endregion

        #region Jackpot Game Methods
        protected override void OnClickSelectionRespond(int index)
        {
            // The first accepted click sets disableClick and removes the button's listeners, so
            // any later click in the round returns here.
            if (disableClick) return;

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            // The handler's pick is cast to CollectableType, and that type picks the sprite shown
            // in categeoryObj.
            JackpotGameManagerV2.CollectableType type = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if (categeoryObj != null)
            {
                categeoryObj.GetComponent<Image>().sprite = collectableSprite.GetSprite(type);
            }

            ClickableRespond(selection[index].clickable);
            if (selection[index].collectable != null) CollectableRespond(selection[index].collectable);
            if (selection[index].effect != null) EffectRespond(selection[index].effect);
            if (onClickClickableSfx != null) audioManager.PlaySfx(onClickClickableSfx, null, false);
            // RevealOtherCollectable here only waits zero seconds, so this coroutine ends without
            // revealing the other items.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            CheckJackpotWin();
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                //original localscale
                selection[i].clickable.transform.localScale = new Vector2(-0.16f, 0.16f);

                if (selection[i].collectable != null) selection[i].collectable.SetActive(false);
                if (selection[i].effect != null) selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;

                if (selection[i].clickable.GetComponent<Image>() != null)
                {
                    Color tempColor = selection[i].clickable.GetComponent<Image>().color;
                    tempColor.a = selection[i].defaultClickableAlpha;
                    selection[i].clickable.GetComponent<Image>().color = tempColor;
                }

                selection[i].collectable.transform.localScale = Vector3.one;
                // Setting the image to Color.white after the alpha step leaves the image fully
                // opaque.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }
        }

        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(0f);
        }
        #endregion

        #region Selection Behaviour
        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Playing the click animation stops every fish, not only the one that was clicked.
            clickable.GetComponent<Animator>().Play("Click");
            StopAllFish();
        }

        /// <summary>
        /// The empty overrides replace the base responses, so collectables and unselected items get
        /// no reaction here.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {

        }
        #endregion

        #region Jackpot End Scene
        protected override IEnumerator ShowJackpotWin()
        {
            audioManager.PlaySfx(winPopUpSfx, null, false);
            PopupObj.SetActive(true);

            // The method contains no yield, so its body runs as soon as it is called. The sound
            // and the popup therefore start before the returned base enumerator is first stepped.
            return base.ShowJackpotWin();

        }
        #endregion

       

        #region Intro Scene

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
        {
            // A type of -1 or an amount of zero or less means there is no jackpot, so only the
            // callback runs and nothing is shown.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
            }
            else
            {
                this.PopupObj.SetActive(false);

                
                if (jackpotIntroSfx != null)
                {
                    audioManager.PlaySfx(jackpotIntroSfx, null, false);
                }

                jackpotBackground.SetActive(true);
                jackpotGame.SetActive(true);

				this.gameObject.GetComponent<CanvasGroup>().alpha = 0;

				// The tween runs on jackpotGame and drives the canvas group's alpha from 0 to 1
				// over one second.
				LeanTween.value(jackpotGame, 0f, 1f, 1f).setOnUpdate((float alpha) =>
                {
                    this.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
                });
   
                // The arguments are stored before PrepareJackpotGame, so the preparation and the
                // later win handling can read them.
                this.jackpotType = jackpotType;
                this.jackpotWinAmount = jackpotWinAmount;
                this.onCompleteAction = onFinishedAction;

                PrepareJackpotGame(jackpotType);
                PlayJackpotBGM();
            }
        }
        #endregion

    }
}
