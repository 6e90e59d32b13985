using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
	/// <summary>
	/// Room 3500 audio: a separate source for symbol sounds and a longer BGM fade-out after a win.
	/// </summary>
	public class Room3500AudioManager : WinBgmGameAudioManager
	{
		[Header ("Audio Source")]
		public AudioSource asSymbol;
		public AudioSource asBgm;

		public AudioClip[] symbolSfx;
		public AudioClip enterFreeSpinBgm;
		public AudioClip bonusSelectSfx;
		public AudioClip freeSpinSelectSfx;
		[Header ("Sounds")]
		public float bgmFadeOutTime = 4.0f;

		// keep track
		private bool isPlaySymbol = false;

		#region METHODS

		protected override float FadeOutTime()
		{
			float fadeTime = base.fadeTime;
			// With any win the BGM fades over 15 s instead of the base fade time.
			if (spinManager.slotdata.totalWin > 0 ) {
				fadeTime = 15.0f;
			}
			return fadeTime;
		}

		public override void BindSfxSources()
		{
			// call base first
			base.BindSfxSources();
			// set this clips
			// bind separate source
			asSymbol.outputAudioMixerGroup = this.baseAudio.mixerGroupSfx;
		}

		public void PlaySymbolSfx( int clipIndex )
		{
			isPlaySymbol = true;
			// Starts muted; Update puts the volume back to 1 once asWinLine stops playing, so the
			// symbol sound only becomes audible after the win-line sound ends.
			asSymbol.volume = 0;
			asSymbol.clip = symbolSfx[clipIndex];
			asSymbol.Play();
		}

		public override void EnterBonus()
		{
			base.EnterBonus();
			PlaySfx(clip.enterBonusSfx , null , false );
		}

		public override void EnterJackpot()
		{
			base.EnterJackpot();
			PlaySfx(clip.enterJackpotSfx , null , false );
		}

		public override void PlayBGMFadeOut()
		{
			Debug.Log ("the music stopped????????");
			// in Continuous mode
			if (this.playMode == BGMPlayMode.Continuous) {
				// do nothing
				return;
			}

			// in spin mode, mute directly
			if (spinManager.currentMode == 1) {
				// mute 
				this.mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", -80); // mute audio and return
			} else {
				// get duration
				float duration = this.FadeOutTime();
				// fade out
				fadeOutBGMTween = LeanTween.value (this.gameObject, 0, -80, duration).setOnUpdate ((float val) => {
					this.mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", val); // when it hit 0db mute everything
				}).id;	
			}
		}
		#endregion

        #region OVERRIDE METHODS
        protected override void Update()
		{
			// check if finished play symbol sfx
			if( isPlaySymbol && !asWinLine.isPlaying )
			{
				// already
				isPlaySymbol = false;
				// restore
				asSymbol.volume = 1;
			}

			// call base
			base.Update();
		}
        #endregion
    }
}
