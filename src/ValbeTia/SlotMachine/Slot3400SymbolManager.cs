using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
	/// <summary>
	/// Symbol manager for room 3400: adds an overlay animation for icon 5, a mystery symbol with
	/// its frame, and dim or highlight rules per icon.
	/// </summary>
	public class Slot3400SymbolManager : SymbolManager
	{
		private GameObject _animateSymbol;
		private GameObject _mysteryScatter;
		private GameObject _mysteryFrame;
		private int scatterTween;

		#region PROPERTIES

		/// <summary>
		/// Looked up by child name on first use and cached; stays null and is retried on every
		/// access if the child is missing.
		/// </summary>
		private GameObject animateSymbol {
			get {
				// find reference
				if (_animateSymbol == null) {
					// the object
					Transform obj = transform.Find ("Room3400AnimationSymbolPrefab");
					if (obj != null) {
						// set component
						_animateSymbol = obj.gameObject;
					}
				}
				// return the reference
				return _animateSymbol;
			}
		} 

		private GameObject mysteryScatter {
			get {
				// find reference
				if (_mysteryScatter == null) {
					// the object
					Transform obj = transform.Find ("mysterySymbol");
					if (obj != null) {
						// set component
						_mysteryScatter = obj.gameObject;
					}
				}
				// return the reference
				return _mysteryScatter;
			}
		} 

		private GameObject mysteryFrame {
			get {
				// find reference
				if (_mysteryFrame == null) {
					// the object
					Transform obj = transform.Find ("MysteryFrame");
					if (obj != null) {
						// set component
						_mysteryFrame = obj.gameObject;
					}
				}
				// return the reference
				return _mysteryFrame;
			}
		} 

		#endregion

		#region METHODS

		/// <summary>
		/// Mystery visuals are hidden before base setup runs, so a prefab saved with them active
		/// never shows them on load.
		/// </summary>
		public override void Awake ()
		{
			DisableMysterySymbol ();
			base.Awake ();
		}

		public override void AnimateIcon ()
		{
			// if bigwin
			if (currentSlotMachine.spinManager.inBigWin) {
				// During a big win no icon animation starts and no finish callback fires.
				return;
			}
			// if options is false, return
			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon ();
				// Finish is still reported with a null animator so whoever waits on the icon
				// animation is not left hanging.
				OnFinishAnimateIcon (null);
				return;
			}
			// if play animated
			if (!isAnimationPlayed) {
				// stop the animation
				spriteAnimator.StopAndResetFrame ();
				// play the category
				spriteAnimator.Play (Icon + "-Animate");
				// animation is playing now
				isAnimationPlayed = true;
				// finished animation
				OnFinishAnimateIcon (spriteAnimator);
			}
			else {
				OnFinishAnimateIcon (null);
			}


			// check icon id
			switch (Icon) {
			// animation for symbol 5
			case 5: {
					// Icon 5 also turns on the overlay child named "5"; this assumes that child
					// exists under the animation prefab, or Find returns null and this line
					// throws.
					animateSymbol.transform.Find (Icon.ToString ()).gameObject.SetActive (true);
					break;
				}
			default: {
					break;
				}
			}
		}

		public override void StopAnimateIcon ()
		{
			base.StopAnimateIcon ();
			// loop child
			if (animateSymbol != null) {
				// Every overlay child is turned off, not only the one for the current icon, so a
				// symbol reused for another icon keeps no stale overlay.
				for (int i = 0; i < animateSymbol.transform.childCount; i++) {
					// set all the symbol animation to false
					animateSymbol.transform.GetChild (i).gameObject.SetActive (false);
				}
			}
		}

		public void ActivateMysteryFrame( bool isActive = true )
		{
			// we haw mystery frame
			if( mysteryFrame != null )
			{
				// check if it is active or not
				mysteryFrame.SetActive( isActive );
			}
		}

		public void SetMysterySymbol( int iconCode )
		{
			// the scatter and mystery was not null
			if( mysteryScatter != null )
			{
				// activate the scatter
				mysteryScatter.SetActive( true );
				// play the animation
				mysteryScatter.GetComponent<tk2dSpriteAnimator>().Play( iconCode.ToString() );
			}
		}

		/// <summary>
		/// Codes 101 to 105 get an endless 1.2x scale ping-pong instead of a sprite clip; the tween
		/// id is kept so DisableMysterySymbol can cancel it.
		/// </summary>
		public void PlayMysterySymbol( int iconCode )
		{
			// the scatter and mystery was not null
			if( mysteryScatter != null )
			{
				// if we hit free spin
				if( iconCode == 101 || iconCode == 102 || iconCode == 103 || iconCode == 104 || iconCode == 105 )
				{
					scatterTween = LeanTween.scale( mysteryScatter , new Vector3( 1.2f , 1.2f , 1.2f ) , 1.0f ).setLoopPingPong(-1).id;
				}
				else
				{
					// play the animation
					mysteryScatter.GetComponent<tk2dSpriteAnimator>().Play( iconCode.ToString() + "-Animate" );
				}
			}
		}

		/// <summary>
		/// Cancels the pulse tween and resets scale to 1, otherwise a reused symbol keeps looping
		/// or stays enlarged.
		/// </summary>
		public void DisableMysterySymbol()
		{
			// check if mystery frame
			if( mysteryFrame != null )
			{
				// if not null
				mysteryFrame.SetActive( false );
			}
			// check if scatter frame
			if( mysteryScatter != null )
			{
				// check the scatter tween
				if(scatterTween != 0 )
				{
					// stop the scatter tween
					LeanTween.cancel( scatterTween );
				}
				// reset scaling
				mysteryScatter.transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f );
				// deactivate
				mysteryScatter.SetActive( false );
			}
		}

		/// <summary>
		/// Dim and undim only act when both the frame and the scatter exist; if either is missing
		/// neither changes colour.
		/// </summary>
		public void DimMysterySymbol( bool isDim = true )
		{
			// if we want to dim the object
			if( isDim )
			{
				// if not null
				if( mysteryFrame != null && mysteryScatter != null )
				{
					// dim all
					mysteryScatter.GetComponent<tk2dSprite>().color = new Color( 0.5f , 0.5f , 0.5f );
					mysteryFrame.GetComponent<SpriteRenderer>().color = new Color( 0.5f , 0.5f , 0.5f );
				}
			}
			else
			{
				// if not null
				if( mysteryFrame != null && mysteryScatter != null )
				{
					// dim all
					mysteryScatter.GetComponent<tk2dSprite>().color = new Color( 1.0f , 1.0f , 1.0f );
					mysteryFrame.GetComponent<SpriteRenderer>().color = new Color( 1.0f , 1.0f , 1.0f );
				}
			}
		}
		#endregion

		#region OVERRIDE METHODS

		public void DimIcon ()
		{
			// deactivate everything
			GetSymbolObject ().GetComponent<tk2dSprite>().color = new Color (0.5f, 0.5f, 0.5f, 1.0f); 
		}

		/// <summary>
		/// Checked in order, first match wins: icon 21 is lit only when winning; icon 3 in mode 2
		/// and icon 5 with a jackpot set (jackpotType not -1) stay lit even when not winning; other
		/// winners are lit; everything else is dimmed to half brightness.
		/// </summary>
		public override void HighLightWinAndSpecialSymbol ()
		{
			// declare
			Color change = new Color (1.0f, 1.0f, 1.0f, 1.0f);

			// if free spin frame
			if (Icon == 21) 
			{
				// white
				change = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				// dim it if not winning
				if (!base.isWinningSymbol)
				{
					change = new Color (0.5f, 0.5f, 0.5f, 1.0f);
				}
			} 
			// chests should default to normal in this mode
			else if (currentSlotMachine.spinManager.currentMode == 2 && this.Icon == 3) 
			{
				// white
				change = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			} 
			// we got jackpot
			else if (currentSlotMachine.spinManager.slotdata.jackpotType != -1 && this.Icon == 5) 
			{
				// should be white
				change = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			} 
			// check if winning symbol, highlight it
			else if (base.isWinningSymbol) 
			{
				// white
				change = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			} 
			// dim it
			else 
			{
				// dim
				change = new Color (0.5f, 0.5f, 0.5f, 1.0f);
			}

			// apply
			GetSymbolObject ().GetComponent<tk2dSprite>().color = change;
		}

		/// <summary>
		/// Only icon 21 reacts: it plays the free-spin clip, then after 3.5 s goes back to clip
		/// "21" at full colour.
		/// </summary>
		public override void AnimateFreeSpinIcon ()
		{
			// if free spin frame
			if (Icon == 21) 
			{
				// reset color
				GetSymbolObject ().GetComponent<tk2dSprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);
				// play forever animation
				string currentSeq = Icon + "-FreeSpinAnimate"; 
				spriteAnimator.Play(currentSeq);

				// delay animation play                
				LeanTween.delayedCall (gameObject, 3.5f, () => {
					// play the normal animation
					spriteAnimator.Play("21");
					// reset color
					GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
				});
			}

		}
		#endregion
	}
}
