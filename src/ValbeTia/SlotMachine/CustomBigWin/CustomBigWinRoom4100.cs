/*
 * Plays the big-win celebration for room 4100 and hands control back to the slot when it ends.
 * ShowBigWinContent starts a chain of LeanTween delayed calls: the entry sound, then the content,
 * then a counter that runs from initialValue to targetValue, then the continue button. A mega-win
 * animation can take over partway through the count. The count ends in one of two ways: the tween
 * finishes on its own, or PressBigWinButton cancels it and writes the final amount. Both paths
 * reach HideBigWinContent, which fades the win audio and, 1.5 s later, clears the spin manager's
 * inChecking and inBigWin flags, raises the winning event and restores the current mode's music.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.CustomBigWin
{
	/// <summary>
	/// Big-win popup whose behaviour is driven by timed tweens rather than per-frame updates.
	/// </summary>
	public class CustomBigWinRoom4100 : BaseBigWin, ILanguageManager, ICustomBigWin
	{
        [SerializeField] protected GameObject bigWinContent;
		[SerializeField] protected GameObject textBigWinAmount;

		[Space (10)]
		public float bigWinDelayTime;
        public float coinCounterDelay;
        public float buttonShowDelay;

        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

		public GameObject bigWinContinueBtn;

		/// <summary>
		/// Set by ShowBigWinContent. PressBigWinButton uses it to jump the text straight to the end
		/// and to decide whether to force the mega-win animation.
		/// </summary>
		private long bigWinFinalValue;

		public float bigWinDuration = 12f;
		public float megaWinDuration = 12f;
		public float enterBigWinSoundDelay = 0.2f;

		#region ICustomBigWin implementation
		/// <summary>
		/// Id of the counting tween, kept so that PressBigWinButton can cancel it.
		/// </summary>
		private int _bigwinAmountTween;
		LTDescr bigwinAmountTween;
		private tk2dUIItem bigWinButton;
		GameAudioManager audioManager;
		System.Action finishOnCompleteAction;
		/// <summary>
		/// Reset to false on every show and set to true when the delayed mega-win switch fires, so
		/// a button press does not replay an animation that is already showing.
		/// </summary>
		bool megaWinIsShow;

		protected override void Awake ()
		{
			base.Awake ();

			// Scene lookups are cached once here. HideBigWinContent later reads playController,
			// freeController and currentSlotMachine without null checks.
			playController = FindObjectOfType<Room4100PlayController> ();
			freeController = FindObjectOfType<Room4100FreeSpinController> ();
			currentSlotMachine = FindObjectOfType<SlotMachineCore> ();
			spinManagerv3 = FindObjectOfType<ReelSpinManagerV3> ();
			audioManager = FindObjectOfType<GameAudioManager> ();

			transform.localPosition = Vector3.zero;

			// bigWinButton must be assigned here because OnEnable, which runs after Awake,
			// subscribes to its OnClick.
			bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
			bigWinContinueBtn.SetActive(false);
		}

		void Start ()
		{
			LanguageManager.Register (this);

			DisableBigWinContent ();
		}

		void OnEnable()
		{
			// The subscribe in OnEnable and the unsubscribe in OnDisable are paired, so repeated
			// enabling never stacks duplicate PressBigWinButton handlers.
			if(bigWinButton != null){
				bigWinButton.OnClick += PressBigWinButton;
			}
		}

		void OnDisable()
		{
			if(bigWinButton != null){
				bigWinButton.OnClick -= PressBigWinButton;
			}
		}
 
		void PressBigWinButton(){
			if(audioManager != null && audioManager.clip.popUpBtnClick != null){
				audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);	
			}

			Debug.Log ("Big Win Closed");
			// Cancelling stops the tween's update from overwriting the final text below and stops
			// its onComplete from starting a second HideBigWinContent.
			LeanTween.cancel (_bigwinAmountTween);
			textBigWinAmount.GetComponent<tk2dTextMesh> ().text = bigWinFinalValue.ToString ("###,###,###,##0");
			bigWinContinueBtn.SetActive(false);

			// Example: with totalBet 100 and a ratio of 20 the threshold is 2,000. A final value
			// of 2,500 pressed before the delayed switch has fired plays the mega animation at
			// once.
			if(!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio()){
				bigWinContent.GetComponent<Animator> ().Play (MegaWinAnimationName);
			}

			StopParticle();

			// Waits 1.5 s before closing. ImmidiateCloseBigWin cancels the pending mega-win switch
			// so it cannot fire after the popup has started closing.
			LeanTween.delayedCall (gameObject, 1.5f, ImmidiateCloseBigWin);
		}
			
		LTDescr megaWinSoundDelayTween;
		int _megaWinSoundDelayTween;

		void ImmidiateCloseBigWin(){
			LeanTween.cancel(_megaWinSoundDelayTween);
			HideBigWinContent ();
		}

		/// <summary>
		/// Timeline, for example with bigWinDelayTime 1, coinCounterDelay 0.5 and buttonShowDelay
		/// 2: the content appears at 1 s, the counter starts at 1.5 s with its text at 1.7 s, and
		/// the button appears at 3.5 s.
		/// </summary>
		public virtual void ShowBigWinContent (long targetValue, long initialValue = 0)
		{
			megaWinIsShow = false;
			bigWinFinalValue = targetValue;

			// Stays true until the delayed block in HideBigWinContent clears it.
			spinManager.inChecking = true;
			SM_TopUIBarManager.Instance.HideAllPopUp ();

			if (audioManager != null) {
				LeanTween.delayedCall (gameObject, enterBigWinSoundDelay, () => {
					audioManager.PlaySfx (enterBigWinSfx, null, false);
				});
			}

			LeanTween.delayedCall (gameObject, bigWinDelayTime, () => {

				bigWinContent.SetActive (true);
				// The coin particle is stopped here and only started again by BigWinTextAnimation,
				// so it begins together with the count.
				StopParticle ();

				// The collect sprite is reapplied on every show, so it follows any locale change
				// made while the popup was hidden.
				ChangeLanguage (LanguageManager.CurrentLocaleData ());

				LeanTween.delayedCall (gameObject, coinCounterDelay, () => {
					BigWinTextAnimation (targetValue, initialValue);
					if (audioManager != null) {
						audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
					}
				});

				LeanTween.delayedCall(gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
			});
		}

		void ShowBigWinButton(){
			bigWinContinueBtn.SetActive(true);
		}

		public void ChangeLanguage (LanguageData data)
		{
			// CN uses its own collect sprite; every other locale shares the default one.
			if (data.localeCode == LocaleCode.CN) {
				bigWinContinueBtn.GetComponent<tk2dSprite> ().SetSprite ("collect_CN");
			} else {
				bigWinContinueBtn.GetComponent<tk2dSprite> ().SetSprite ("collect");
			}
		}

		[Header ("Customization")]
		public ParticleSystem backCoinParticle;

		Room4100PlayController playController;
		Room4100FreeSpinController freeController;
		SlotMachineCore currentSlotMachine;
		ReelSpinManagerV3 spinManagerv3;

		/// <summary>
		/// The particle and the sound start first; the amount text appears 0.2 s later and starts
		/// counting at the same moment.
		/// </summary>
		void BigWinTextAnimation (long targetValue, long initialValue){
			PlayBigWinSound ();
			backCoinParticle.Play ();

			LeanTween.delayedCall (gameObject, 0.2f, ()=>{
				textBigWinAmount.SetActive (true);
				ShowTextBigWinAmount (targetValue, initialValue);
			});
		}

		void PlayBigWinSound ()
		{
			if (audioManager != null) {
				audioManager.BigWinSfx (audioManager.clip.bigWinSfx);
			}
		}

		void PlayMegaWinSound ()
		{
			if (audioManager != null && audioManager.clip.megaWinSfx != null) {
				audioManager.BigWinSfx (audioManager.clip.megaWinSfx);
			}
		}

		public void EnableCommonAsset (bool active)
		{
			textBigWinAmount.SetActive (active);
		}

		/// <summary>
		/// Called from Start to put the popup in its hidden state: text reset to "0", content off,
		/// inBigWin cleared and a big-win event raised with false.
		/// </summary>
		void DisableBigWinContent ()
		{
			StopBigWinAnimation ();

			textBigWinAmount.SetActive (false);
			bigWinContent.SetActive (false);
			spinManager.inBigWin = false;
			SlotMachineEvent.DoBigWinEvent (false);
            bigWinContinueBtn.SetActive(false);
		}

		void StopParticle ()
		{
			backCoinParticle.Stop ();
		}

		//Animation Control

		void StopBigWinAnimation ()
		{
			textBigWinAmount.GetComponent<tk2dTextMesh> ().text = "0";
		}

		public string MegaWinAnimationName;

		/// <summary>
		/// Reads totalWin from slotdata, not the targetValue passed to ShowBigWinContent, and
		/// requires it to be strictly greater than totalBet times the ratio.
		/// </summary>
		bool IsMegaWin () {
			return spinManager.
				slotdata.totalWin > spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio();
		}

		//Text Counter Animation

		protected float ShowTextBigWinAmount (long targetValue, long initialValue = 0)
		{
			// With the defaults, a plain big win counts for 12 s. A mega win counts for 24 s, and
			// the mega animation switch fires at 12 s, halfway through the count.
			float duration = bigWinDuration;

			if (IsMegaWin ()) {
				duration = bigWinDuration + megaWinDuration;

				_megaWinSoundDelayTween = LeanTween.delayedCall (gameObject, bigWinDuration, () => {
					bigWinContent.GetComponent<Animator> ().Play (MegaWinAnimationName);
					megaWinIsShow = true;
					PlayMegaWinSound ();
				}).id;
			}

			// Example: initialValue 0, targetValue 50,000 and a modifier of 0.5 show "25,000". The
			// format inserts group separators and prints a lone 0 for zero.
			double showingValue = 0.0f;

			_bigwinAmountTween = LeanTween.value (bigWinContent, 0.0f, 1.0f, duration)
				.setOnUpdate ((float modifier) => {
					showingValue = ((double)(targetValue - initialValue) * modifier) + initialValue;
					textBigWinAmount.GetComponent<tk2dTextMesh> ().text = showingValue.ToString ("###,###,###,##0");
				})
				.setOnComplete (() => {
					StopParticle ();
					bigWinContinueBtn.SetActive(false);

					HideBigWinContent();
				}).id;

			return duration;
		}

		/// <summary>
		/// The audio fade starts immediately, while the state reset waits 1.5 s so the fade and the
		/// closing can play out first.
		/// </summary>
		void HideBigWinContent ()
		{
			if (audioManager != null) {
				audioManager.FadeOutBigWinSfx();
				audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
			}

			LeanTween.delayedCall (gameObject, 1.5f, () => {
				StopBigWinAnimation ();
				SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
				spinManager.inChecking = false;
				bigWinContent.SetActive (false);
				SlotMachineEvent.DoBigWinEvent (false);
				EnableCommonAsset(false);

				spinManager.inBigWin = false;

				float duration = 0f;
				if(currentSlotMachine.IsWinBgm())
				{
					WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
					// The win background music fades back out after the coin loop time of
					// whichever controller matches the mode, free spin or normal.
					duration = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime(); //If normal mode play coin time, If FreeSpin mode play coin-free time
					LeanTween.delayedCall (gameObject, duration, () =>
					{
						WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
					});
				}

				// Raised only after the inBigWin and inChecking flags are cleared.
				SlotMachineEvent.DoWinning (spinManager.slotdata);
				PlayCurrentModeBGM(spinManager.currentMode);			
				bigWinContinueBtn.SetActive(false);
			});
		}


		#endregion

		/// <summary>
		/// Mode 1 is treated as free spin and any other mode as default. When no GameAudioManager
		/// was found, the SM_AudioManager singleton is used instead.
		/// </summary>
		void PlayCurrentModeBGM(int mode)
		{
			if (audioManager != null) {
				if (mode != 1) {
                    audioManager.EnterDefault();
					if (currentSlotMachine.IsWinBgm ()) {
						WinBgmGameAudioManager.ChangeWinBgmWith (audioManager, audioManager.clip.normalWinBgm, true);
					}
				} else {					
                    audioManager.EnterFreeSpin();
					if (currentSlotMachine.IsWinBgm ()) {
						WinBgmGameAudioManager.ChangeWinBgmWith (audioManager, audioManager.clip.freeWinBgm, true);
					}
				}
			} else { //Audio Alternative
				if (mode != 1) {
					SM_AudioManager.Instance.EnterDefault ();
				} else {
					SM_AudioManager.Instance.EnterFreeSpin ();
				}
			}
		}
	}
}
