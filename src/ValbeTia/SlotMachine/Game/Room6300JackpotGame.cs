/*
 * Runs room 6300's pick-one jackpot screen on top of PickOneJackpotGame. Room6300HelpManager
 * starts PlayJackpotEnterCondition when continue is pressed and calls
 * CompleteJackpotEnterCondition 4.5 s later, which shows the choices. A click starts a timed
 * sequence of slash effect, category voice line, background shake and prize reveal, then reveals
 * the unpicked slots dimmed and checks the win. The first click sets disableClick, and later
 * clicks return early while it stays set; ResetSelectionObject puts every slot back for the next
 * round.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
	public class Room6300JackpotGame : PickOneJackpotGame {
		public GameObject enterJackpotObj;
		public GameObject jackpotClickObj;
        public GameObject jackpotBGShake;

        /// <summary>
        /// Found once in Awake; the voice, slash and rose-pop clips go through it, while the
        /// clickable and unselect sounds use the base audioManager.
        /// </summary>
        private Room6300AudioManager room6300AudioManager;

        protected override void Awake()
        {
			base.Awake();
            room6300AudioManager = FindObjectOfType<Room6300AudioManager>();
        }

		/// <summary>
		/// Runs the base setup first (12 slots and 3 clicks by default), then opens the help
		/// manager and plays the jackpot trigger voice on multi-source 4.
		/// </summary>
		protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3) {
			base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(1, true);
            room6300AudioManager.PlaySfxJackpotIntroVO();
        }

        #region Jackpot Game Start EffectV2
        /// <summary>
        /// With three slash clips, for example, this coroutine runs 0.5 + 3 × 0.8 = 2.9 s, which
        /// ends inside the 4.5 s Room6300HelpManager waits before CompleteJackpotEnterCondition.
        /// </summary>
        public IEnumerator PlayJackpotEnterCondition()
		{
			/* Trigger the Enter Event */
			for (int i = 0; i < selectionHolder.Length; i++) {
				selectionHolder [i].transform.gameObject.SetActive (false);
			}
			jackpotClickObj.SetActive (false);

			/* Wait for pop up to be finished [fading in is finished] wait 0.5s */
			yield return new WaitForSeconds(0.5f);
			enterJackpotObj.SetActive (true);

			/* play each slash sound in turn */
			for (int i = 0; i < room6300AudioManager.jackpot_Trans_Slash.Length; i++) {
                room6300AudioManager.PlaySfx (room6300AudioManager.jackpot_Trans_Slash [i]);
				yield return new WaitForSeconds (0.8f);
			}
		}
		public void CompleteJackpotEnterCondition()
		{
			/* Show Game Choice */
			for (int i = 0; i < selectionHolder.Length; i++) {
				selectionHolder [i].transform.gameObject.SetActive (true);
			}
			/* Reset Jackpot Enter/Click Animation Each time after complete */
			enterJackpotObj.SetActive (false);
			jackpotClickObj.SetActive (false);
		}
		#endregion

        #region Jackpot Game Click EffectV2
		/// <summary>
		/// CompleteJackpotClickCondition hides the click object again two seconds later in
		/// JackpotClickAnimationSequence.
		/// </summary>
		public void PlayJackpotClickCondition()
		{
			enterJackpotObj.SetActive (false);
			jackpotClickObj.SetActive (true);

            /* play click sound effect */
            room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_Trans_RosePop);
		}
		public void CompleteJackpotClickCondition()
		{
			enterJackpotObj.SetActive (false);
			jackpotClickObj.SetActive (false);
		}

        /// <summary>
        /// Timeline after a click: t=0 hide the clickable and play Clicked, t=1 s show the click
        /// animation, t=3 s hide it and start slash, sounds and shake, t=3.05 s pick and show the
        /// prize, t=3.35 s stop the shake, t=4.35 s hide the effect, start revealing the others and
        /// check the win.
        /// </summary>
        private IEnumerator JackpotClickAnimationSequence(int index)
        {
			/* Inactive the clickable */
			selection[index].clickable.SetActive(false);
			/* Play the Effect Animation Start */
			if (selection[index].effect != null) {
				EffectRespond(selection[index].effect);
			}
			/* 1s, wait for the clickable to start opening charm */
			yield return new WaitForSeconds(1.0f);

			/* do script sequence Start */
			PlayJackpotClickCondition();
			yield return new WaitForSeconds(2.0f);
			CompleteJackpotClickCondition();


            selection[index].effect.transform.Find("sword_slash").gameObject.SetActive(true);

            if(onClickClickableSfx!=null){
				audioManager.PlaySfx(onClickClickableSfx);
			}

            // Indexed by jackpotType, so jackpot_CategoryVO needs an entry for every jackpot type;
            // it plays on multi-source 5.
            room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_CategoryVO[ jackpotType ],room6300AudioManager.asMultiSource[5]);

            jackpotBGShake.GetComponent<Animator>().Play("Shake");
                
            yield return new WaitForSeconds(0.05f);

            // The prize comes from jackpotHandler, not from the clicked slot; the same picker
            // fills every unclicked slot in RevealOtherCollectable.
            JackpotGameManagerV2.CollectableType currentCollectable = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
			if (selection[index].collectable != null ) {
				selection[index].collectable.transform.Find("CollectableText").GetComponent<UnityEngine.UI.Image>().sprite = collectableSprite.GetSprite(currentCollectable);
			}
            /* 0.05s _ respond animation */
			ClickableRespond(selection[index].clickable);
			if (selection[index].collectable != null) {
				CollectableRespond(selection[index].collectable);
			}

            /* 0.3s _ end script */
            yield return new WaitForSeconds(0.3f);

            jackpotBGShake.GetComponent<Animator>().Play("Idle");
                
			/* 1s _ wait til end script finish */
            yield return new WaitForSeconds(1.0f);

			selection[index].effect.SetActive(false);

			/* Start Result End Game Phase*/
			revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
			// Runs in the same frame the reveal coroutine starts, so the win check does not wait
			// for unselectRevealDelay.
			CheckJackpotWin();
        }
		/// <summary>
		/// The coroutine runs up to its first wait inside StartCoroutine; the slot is then marked
		/// clicked and its listeners dropped, so a second tap on the same button cannot restart the
		/// sequence.
		/// </summary>
		protected override void OnClickSelectionRespond(int index) {
            if (disableClick) { // Add this to prevent the unwanted Odd Issue regarding.

                return;
            }
            StartCoroutine(JackpotClickAnimationSequence(index));
			selection[index].hasClicked = true;
			selection[index].buttonComponent.onClick.RemoveAllListeners();
			disableClick = true;

            selection[index].collectable.transform.Find("RoseBurst").gameObject.SetActive(true);
		}
		#endregion

        #region Jackpot Game Finished EffectV2
		/// <summary>
		/// After unselectRevealDelay, each slot with hasClicked false gets its own prize from
		/// jackpotHandler, a gray clickable, a dimmed collectable fading in and the Unclicked
		/// effect, with its sword slash hidden.
		/// </summary>
		public override IEnumerator RevealOtherCollectable() {
			/* hold up after the game ended result*/
			yield return new WaitForSeconds(unselectRevealDelay);

            if (unselectRevealSfx != null) {
                audioManager.PlaySfx(unselectRevealSfx);
            }

			for (int i = 0; i < selection.Length; i++) {
				if (!selection[i].hasClicked) {
					JackpotGameManagerV2.CollectableType currentCollectable = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
					if (selection[i].collectable != null ) {
						selection[i].collectable.transform.Find("CollectableText").GetComponent<UnityEngine.UI.Image>().sprite = collectableSprite.GetSprite(currentCollectable);
					}
					ClickableRespond_UnSelect(selection[i].clickable);
					if (selection[i].collectable != null) {
						CollectableRespond_UnSelect(selection[i].collectable);
					}
					if (selection[i].effect != null) {
						EffectRespond_UnSelect(selection[i].effect);
					}
                    selection[i].effect.transform.Find("sword_slash").gameObject.SetActive(false);
				}
			}
		}
		#endregion

        #region Context EffectV2
		/// <summary>
		/// Returns every slot to its pre-game look: clickable shown and white, collectable and
		/// effect hidden with the effect Animator on Idle, rose burst and sword slash off,
		/// hasClicked cleared.
		/// </summary>
		protected override void ResetSelectionObject() {
			for (int i = 0; i < selection.Length; i++) {
				selection[i].clickable.SetActive(true);

				if (selection[i].collectable != null ) {
					selection[i].collectable.SetActive (false);
				}
				if (selection[i].effect != null) {
					selection[i].effect.GetComponent<Animator>().Play("Idle");
					selection[i].effect.SetActive (false);
				}

				selection[i].hasClicked = false;

				selection[i].clickable.GetComponent<UnityEngine.UI.Image>().color = Color.white;
				selection[i].collectable.transform.Find("CollectableText").GetComponent<UnityEngine.UI.Image>().color = Color.white;
                selection[i].collectable.transform.Find("RoseBurst").gameObject.SetActive(false);

                
				selection[i].effect.transform.Find("sword_slash").gameObject.SetActive(false);
			}
		}

		protected override void SetSelectionChildrenIndex() {
			SetupSelection(0, 2, 1);
		}

		protected override void ClickableRespond(GameObject clickable) {
			clickable.SetActive (false);
		}

		protected override void EffectRespond(GameObject effect) {
			effect.SetActive(true);
			effect.GetComponent<Animator>().Play("Clicked");
		}
		protected override void CollectableRespond(GameObject collectable) {
			collectable.SetActive(true);
			collectable.GetComponent<Animator>().Play("Active");
		}
		#endregion

        #region Context EffectV2 Unselect
		protected override void ClickableRespond_UnSelect(GameObject clickable) {
            var clickableImage = clickable.GetComponent<UnityEngine.UI.Image>();
            // Tween the clickable color from white to gray.
			ValbeTia.Utils.CommonFunction.TweenColor(clickableImage, Color.white, Color.gray, 1.0f, 0.0f, null, null);
		}

		protected override void EffectRespond_UnSelect(GameObject effect) {
			effect.SetActive (true);
			effect.GetComponent<Animator>().Play ("Unclicked");
		}

		/// <summary>
		/// The collectable image starts fully transparent with its text at half brightness, then
		/// its alpha tweens up from 0 over one second, so unpicked prizes read dimmer than the
		/// picked one.
		/// </summary>
		protected override void CollectableRespond_UnSelect(GameObject collectable) {
			collectable.SetActive (true);
            
            UnityEngine.UI.Image collectableImage = collectable.GetComponent<UnityEngine.UI.Image>();
			collectableImage.color = new Color (0.5f, 0.5f, 0.5f, 0.0f);
			UnityEngine.UI.Image collectableImageText = collectable.transform.Find("CollectableText").GetComponent<UnityEngine.UI.Image>();
			collectableImageText.color = new Color (0.5f, 0.5f, 0.5f, 1f);

			collectable.transform.Find("RoseBurst").gameObject.SetActive(false);

            /* Packed Tween! */
			ValbeTia.Utils.CommonFunction.TweenAlpha(collectableImage, 0, 1f, 1.0f, 0.0f, null, null);
		}
		#endregion

        /// <summary>
        /// Only EN and CN are handled; any other locale leaves both the sprite set and the language
        /// objects unchanged.
        /// </summary>
        public override void ChangeLanguage(ValbeTia.Utils.LanguageData data) {
			switch (data.localeCode) {
			case ValbeTia.Utils.LocaleCode.EN:
				collectableSprite = englishCollectableSprite;
				break;
			case ValbeTia.Utils.LocaleCode.CN:
				collectableSprite = chineseCollectableSprite;
				break;
			}

			/* Hide good luck VS English & Chinese when language switches */
			if (languageGameObject != null) {
				foreach(var x in languageGameObject) {
					switch (data.localeCode) {
					case ValbeTia.Utils.LocaleCode.EN:
						x.chineseGO.SetActive(false);
						x.englishGO.SetActive(true);
						break;
					case ValbeTia.Utils.LocaleCode.CN:
						x.englishGO.SetActive(false);
						x.chineseGO.SetActive(true);
						break;
					}
				}
			}
		}
    }
}
