/*
 * Runs a pick-one jackpot round on top of PickOneJackpotGame. The player picks a single tile,
 * which hides its cover, plays its effect and, one second later, lights the category label that
 * matches the jackpot type. The pick also starts a coroutine that fills each unpicked tile with a
 * collectable drawn from jackpotHandler and greys the tiles out one by one, while CheckJackpotWin
 * runs at once. ResetSelectionObject reverses the colour and visibility changes made by the click
 * and reveal paths. ChangeLanguage swaps the collectable sprite set that the reveal uses and
 * toggles the per-language objects.
 */
namespace ValbeTia.SlotMachine.Game {
	using UnityEngine;
	using System.Collections;
	using ValbeTia.SlotMachine;
	using ValbeTia.Utils;

	public class Room5900JackpotGame : PickOneJackpotGame {
		/// <summary>
		/// Indexed by jackpotType (0 to 3) in CollectableRespond; each entry is switched on and off
		/// together with the enCategories entry at the same index.
		/// </summary>
		public GameObject[] cnCategories;
		public GameObject[] enCategories;

		protected override void PrepareJackpotGame (int jackpotType, int size = 12, int clickNeeded = 3) {
			base.PrepareJackpotGame ( jackpotType, size, clickNeeded ); 

            HelpManagerV3.GetInstance().Show(1, true);
        }

		protected override void OnClickSelectionRespond (int index) {
			// disableClick is raised on the first pick and is not cleared anywhere in this class,
			// so only one tile responds per round. Removing the listeners also stops the same
			// button from firing again.
			if(disableClick)
				return;
			
			selection[index].hasClicked = true;
			selection[index].buttonComponent.onClick.RemoveAllListeners ();
			disableClick = true;

			selection[index].clickable.SetActive (false);
			ClickableRespond (selection[index].clickable);

			if(selection[index].effect != null) {
				EffectRespond (selection[index].effect);
			}

			if(selection[index].collectable != null) {
				CollectableRespond (selection[index].collectable);
			}

			// play sound
			if (onClickClickableSfx != null) {
				audioManager.PlaySfx (onClickClickableSfx);
			}

			// The reveal starts before CheckJackpotWin, so the win check does not wait for the
			// unpicked tiles to finish revealing; the handle is kept in revealOtherResultCo.
			revealOtherResultCo = StartCoroutine( RevealOtherCollectable () );

			CheckJackpotWin ();
		}

		/// <summary>
		/// Waits unselectRevealDelay once, then visits the tiles in index order, skipping the
		/// picked one, and waits unselectRevealInterval after each reveal; with 12 tiles the 11
		/// reveals take the delay plus 11 intervals.
		/// </summary>
		public override IEnumerator RevealOtherCollectable () {
			yield return new WaitForSeconds (unselectRevealDelay);

			for(int i = 0; i < selection.Length; i++) {
				if(!selection[i].hasClicked) {
					// Each unpicked tile draws its own value, so jackpotHandler is asked once per
					// unpicked tile, in index order.
					JackpotGameManagerV2.CollectableType type = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame ();

					if(selection[i].collectable != null)
						selection[i].collectable.transform.Find ("CollectableText").GetComponent<UnityEngine.UI.Image> ().sprite = collectableSprite.GetSprite (type);

					ClickableRespond_UnSelect (selection[i].clickable);

					if(selection[i].collectable != null) {
						CollectableRespond_UnSelect (selection[i].collectable);
					}

					if(selection[i].effect != null) {
						EffectRespond_UnSelect (selection[i].effect);
					}

					// play sound
					if (unselectRevealSfx != null) {
						audioManager.PlaySfx (unselectRevealSfx);
					}

					yield return new WaitForSeconds (unselectRevealInterval);
				}
			}
		}

		/// <summary>
		/// Restores what the click and reveal paths change: covers shown again, collectables and
		/// effects hidden with the effect animator back on Idle, and the greyed images returned to
		/// white.
		/// </summary>
		protected override void ResetSelectionObject () {
			for(int i = 0; i < selection.Length; i ++) {
				selection [i].clickable.SetActive (true);

				if(selection[i].collectable != null)
					selection [i].collectable.SetActive (false);

				if(selection[i].effect != null) {
					selection[i].effect.SetActive (false);
					selection[i].effect.GetComponent<Animator>().Play ("Idle");
				}
				selection [i].hasClicked = false;
				selection [i].clickable.GetComponent<UnityEngine.UI.Image> ().color = Color.white;
				selection[i].collectable.transform.Find ("CollectableText").GetComponent<UnityEngine.UI.Image> ().color = Color.white;
				selection[i].collectable.transform.Find ("text_glow").GetComponent<UnityEngine.UI.Image> ().color = Color.white;
			}
			// Hides every category label so the next round starts with none lit.
			for(int i = 0; i < enCategories.Length; i ++){
				cnCategories[i].SetActive (false);
				enCategories[i].SetActive (false);
			}
			
		}

		protected override void SetSelectionChildrenIndex () {
			SetupSelection (0, 2, 1);
		}

		protected override void ClickableRespond (GameObject clickable) {
			clickable.SetActive (false);
		}

		protected override void EffectRespond (GameObject effect) {
			effect.SetActive (true);
			effect.GetComponent<Animator>().Play ("Clicked");
		}

		protected override void CollectableRespond (GameObject collectable) {
			// The label appears one second after the pick, through DelayCall on this component; a
			// jackpotType outside 0 to 3 lights no label.
			CommonFunction.DelayCall(this, 1.0f, () => {
					if(jackpotType == 0) {
						cnCategories[0].SetActive (true);
						enCategories[0].SetActive (true);
					}
					else if(jackpotType == 1) {
						cnCategories[1].SetActive (true);
						enCategories[1].SetActive (true);
					}
					else if(jackpotType == 2) {
						cnCategories[2].SetActive (true);
						enCategories[2].SetActive (true);
					}
					else if(jackpotType == 3) {
						cnCategories[3].SetActive (true);
						enCategories[3].SetActive (true);
					}
				}
			);
		}

		protected override void ClickableRespond_UnSelect (GameObject clickable) {
			// Fades the unpicked cover from white to grey, the dimming that ResetSelectionObject
			// reverses by setting it white.
			CommonFunction.TweenColor (clickable.GetComponent<UnityEngine.UI.Image> (), Color.white, Color.gray, 1.0f, 0.0f);
		}

		protected override void EffectRespond_UnSelect (GameObject effect) {
			effect.SetActive (true);
			effect.GetComponent<Animator>().Play ("Unclicked");
		}

		protected override void CollectableRespond_UnSelect (GameObject collectable) {
				// The outer image starts fully transparent and fades in, while the text and glow
				// are set at once to half grey at full opacity, so unpicked prizes look dimmed
				// beside the picked one.
				collectable.SetActive (true);
				UnityEngine.UI.Image effect = collectable.GetComponent<UnityEngine.UI.Image> ();
				effect.color = new Color (0.5f, 0.5f, 0.5f, 0.0f);
				UnityEngine.UI.Image Collectable = collectable.transform.Find ("CollectableText").GetComponent<UnityEngine.UI.Image> ();
				Collectable.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
				UnityEngine.UI.Image bg = collectable.transform.Find ("text_glow").GetComponent<UnityEngine.UI.Image> ();
				bg.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
				CommonFunction.TweenAlpha (effect, 0.0f, 1.0f, 1.0f, 0.0f);	
		}

        public override void ChangeLanguage(LanguageData data)
        {
            // Only EN and CN change anything; any other locale leaves the current sprite set and
            // language objects as they are.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }
            
            if(languageGameObject != null)
            {
                foreach (var lgo in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            lgo.chineseGO.SetActive(false);
                            lgo.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            lgo.englishGO.SetActive(false);
                            lgo.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
	}
}
