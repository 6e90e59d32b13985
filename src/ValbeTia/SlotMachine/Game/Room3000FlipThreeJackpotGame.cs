/*
 * Runs a pick-style jackpot bonus for this room. InitializeJackpot either finishes at once when
 * there is no jackpot, or shows the panel, fades it in and hands setup to the base class.
 * SetupSelection splits each selection box into clickable, effect and collectable children. A
 * click asks jackpotHandler for an icon, puts the matching sprites on that box, plays its
 * animations and feeds the progression bar. ChangeLanguage swaps revealed collectable sprites to
 * the other locale's set by matching sprite names, and ResetGame hides the revealed pieces and
 * clears the clicked flags for the next round.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room3000FlipThreeJackpotGame : FlipThreeJackpotGame
	{
		/// <summary>
		/// Per-locale sprite sets; ChangeLanguage picks one of these two and makes it the current
		/// collectableSprite.
		/// </summary>
		[Header ( "Customization" )]
		public CollectableSprite chineseCollectableSprite;

		public CollectableSprite englishCollectableSprite;

		[Space ( 10 )]
		public CollectableSprite effectSprite;

		public GameObject[] continueButton;

		protected override void Awake ()
		{
			base.Awake ();
			// Starts fully transparent so the panel stays hidden until InitializeJackpot fades it
			// in.
			GetComponent<CanvasGroup> ().alpha = 0;
		}

		public override void InitializeJackpot ( int jackpotType ,long jackpotWinAmount ,Action onFinishedAction )
		{
			//Check for no jackpot
            if ( jackpotType == -1 || jackpotWinAmount <= 0 )
            {
                // A type of -1 or a non-positive amount ends the jackpot at once: the caller's
                // callback still runs so its flow continues, and nothing is shown or stored.
                onFinishedAction ();
                return;
            }
            HelpManagerV1.GetInstance().Show ( 7,true );
            if ( jackpotIntroSfx != null )
            {
				audioManager.PlaySfx ( jackpotIntroSfx,null,false );
            }
			jackpotBackground.SetActive ( true );
            jackpotGame.SetActive ( true );
            // Alpha is reset to 0 before the tween, so a second call fades in from transparent
            // again; the tween runs from 0 to 1 over 1 second and is tied to jackpotGame.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value( jackpotGame,0,1,1 ).setOnUpdate ( delegate ( float alpha ) { gameObject.GetComponent<CanvasGroup>().alpha = alpha; } );
            
            // Stored before PrepareJackpotGame and the music start, so these fields already hold
            // this round's type, amount and callback when those calls run.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            PrepareJackpotGame ( jackpotType,12,3 );
            PlayJackpotBGM ();
		}
		
        //Set up prereward selectable 
        protected override void ResetSelectionObject ()
        {
            // This only re-adds click listeners; OnClickSelectionRespond removes a box's listeners
            // once it is clicked.
            AddClickListener();
        }
        protected override void SetSelectionChildrenIndex ()
        {
            // Child 0 of each box is the clickable, child 2 the collectable and child 1 the
            // effect.
            SetupSelection ( 0,2,1 );
        }
        protected override void SetupSelection ( int clickableIndex = -1 ,int collectableIndex = -1 ,int effectIndex = -1 )
        {
            // One GameSpaceObject is made per selectionHolder entry. A role is filled only when
            // its index is non-negative and below the box's child count, so the -1 defaults or a
            // box with too few children leave that role null. Example: a box with 2 children and
            // collectableIndex 2 gets no collectable.
            selection =  new GameSpaceObject [ selectionHolder.Length ];
            //Go through every selection box
            for ( int i = 0 ; i < selection.Length ; i++ )
            {
                //Get the number of children of the selection box
                int numberOfComponent = selectionHolder [ i ].transform.childCount;
                selection [ i ] = new GameSpaceObject();

                if ( clickableIndex >= 0 && clickableIndex < numberOfComponent )
                {
                    selection[i].clickable = selectionHolder [ i ].transform.GetChild ( clickableIndex ).gameObject;
                }

                if ( collectableIndex >= 0 && collectableIndex < numberOfComponent )
                {
                    selection[i].collectable = selectionHolder [ i ].transform.GetChild ( collectableIndex ).gameObject;
                }

                if ( effectIndex >= 0 && effectIndex < numberOfComponent )
                {
                    selection[i].effect = selectionHolder [ i ].transform.GetChild ( effectIndex ).gameObject;
                }
            }
        }
        
        protected override void CollectableRespond ( GameObject collectable )
        {
            collectable.SetActive ( true );
            // The collectable is shown but fully transparent, and moved 6 local units up so it can
            // slide down into place.
            collectable.GetComponent<Image>().color = new Color(1,1,1,0);
            Vector3 defaultPosition = collectable.transform.localPosition;
            Vector3 effectStartingPost = new Vector3(0,6,0);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;

            // After a 1-second wait, a 1-second tween raises alpha from 0 to 1 while the offset
            // shrinks by (1 - value): at value 0.5 the collectable sits 3 units above its spot. On
            // completion it snaps to defaultPosition, the position it had when this method was
            // called.
            LeanTween.delayedCall ( gameObject,1, ( ) =>
            {
                LeanTween.value ( gameObject, 0 ,1 , 1 ).setOnUpdate ( delegate ( float value )
                {
                    CommonFunction.SetAlpha ( collectable.GetComponent<Image>(), value );
                    collectable.transform.localPosition = defaultPosition + effectStartingPost * (1 - value);
                } ).setOnComplete ( ( ) =>
                {
                    collectable.transform.localPosition = defaultPosition;
                } ).setEase ( CommonFunction.CreateAnimationCurve ( 0,0 ) );
            } );
        }

        protected override void OnClickSelectionRespond ( int index )
        {
            // The click is ignored if the box was already opened or if the click limit has been
            // reached.
            if ( selection [ index ].hasClicked )
            {
                return;
            }
            if ( disableClick )
            {
                return;
            }
            selection [ index ].hasClicked = true;
            // Dropping the listeners keeps this box from firing again until they are added back.
            selection [ index ].buttonComponent.onClick.RemoveAllListeners();
			// This counts the click and locks further clicks once the count reaches
			// totalClickNeeded. With a need of 3, the third click sets clickCounter to 3 and
			// disableClick to true, but this click still completes.
			disableClick = ( clickCounter += 1 ) >= jackpotHandler.totalClickNeeded;
            // The revealed icon comes from jackpotHandler, not from which box was clicked; its int
            // result is read as a CollectableType.
            JackpotGameManagerV2.CollectableType iconType =  ( JackpotGameManagerV2.CollectableType ) jackpotHandler.PickOneFromTheGame();
            if ( selection [ index ].collectable != null )
            {
                // Sprites are set before the respond animations below so the box reveals the
                // picked icon.
                selection [ index ].collectable.GetComponent<Image> ().sprite = collectableSprite.GetSprite ( iconType );
            }
            if ( selection [ index ].effect != null )
            {
                selection [ index ].effect.GetComponent<Image> ().sprite = effectSprite.GetSprite ( iconType );
            }
            
            ClickableRespond ( selection [ index ].clickable );
            
            if ( selection[ index ].collectable != null )
            {
                CollectableRespond( selection[ index ].collectable);
            }

            if ( selection[ index ].effect != null )
            {
                EffectRespond( selection[ index ].effect);
            }

            if ( onClickClickableSfx != null )
            {
				audioManager.PlaySfx ( onClickClickableSfx,null,false );
            }
            // The same icon type drives the progression bar update.
            UpdateProgressionBar ( iconType );
        }

        protected override void ShowCollectableAtProgressionBar ( GameObject collectable )
        {
            // The 2-second delay lines up with CollectableRespond's 1-second wait plus its
            // 1-second fade.
            LeanTween.delayedCall ( gameObject , 2 , ( ) =>
            {
                collectable.SetActive ( true );
            } );
        }

        protected override GameObject ShowEffectAtProgressionBar ( GameObject effectPrefab , Vector3 position )
        {
            GameObject effectObject = base.ShowEffectAtProgressionBar ( effectPrefab , position );
            // Scales x and y to 0.15 and keeps z at 1 on the object the base method returns.
            effectObject.transform.localScale = new Vector3 ( 0.15f ,0.15f ,1 );
            return effectObject;
        }

        public override void ChangeLanguage ( LanguageData data )
        {
            base.ChangeLanguage ( data );
            // Only EN and CN choose a set here.
            CollectableSprite collectableSpriteChangeLanguage = null;
            switch ( data.localeCode )
            {
                case LocaleCode.EN:
                    collectableSpriteChangeLanguage = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSpriteChangeLanguage = chineseCollectableSprite;
                    break;
            }

            for ( int i = 0 ; i < selection.Length ; i++ )
            {
                Image image = selection [ i ].collectable.GetComponent<Image> ();
                // Each revealed collectable is matched to a tier by comparing its sprite name with
                // the current set's grand, major, minor and mini sprites, then given the same tier
                // from the new set; a sprite matching none keeps its image.
                if ( image.sprite.name == collectableSprite.grandSprite.name )
                {
                    image.sprite = collectableSpriteChangeLanguage.grandSprite;
                }
                else if ( image.sprite.name == collectableSprite.majorSprite.name )
                {
                    image.sprite = collectableSpriteChangeLanguage.majorSprite;
                }
                else if ( image.sprite.name == collectableSprite.minorSprite.name )
                {
                    image.sprite = collectableSpriteChangeLanguage.minorSprite;
                }
                else if ( image.sprite.name == collectableSprite.miniSprite.name )
                {
                    image.sprite = collectableSpriteChangeLanguage.miniSprite;
                }
            }
            // The new set becomes current only after the loop, so the name checks above compare
            // against the old set and the next switch compares against this one.
            collectableSprite = collectableSpriteChangeLanguage;
        }

        protected override void ResetGame ()
        {
            base.ResetGame();
            // Hides each box's collectable and effect and clears hasClicked so the boxes can be
            // picked again.
            ResetCollectable();
        }

        private void ResetCollectable()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection [ i ].collectable.SetActive ( false );
                selection [ i ].hasClicked = false;
                selection [ i ].effect.SetActive ( false );
            }
        }
        
    }
}
