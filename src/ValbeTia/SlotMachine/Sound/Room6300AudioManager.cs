/*
 * Extends the win-BGM audio manager with room 6300 clips and helpers: most voice-over methods play
 * a clip, or a random one from an array, on multi-source 4 and skip null clips. Symbol sounds
 * start muted on asSymbol, and Update restores full volume once the win-line source stops.
 * Entering the default state first picks a random default BGM, and the fade-out time becomes 15
 * whenever the spin has a win.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
	public class Room6300AudioManager : WinBgmGameAudioManager
	{
		[Header("Audio Source")]
		public AudioSource asSymbol;
		public AudioSource asBgm;

		public AudioClip coinCollectEndSfx;
		public AudioClip wildAppearSfx;
		public AudioClip[] symbolSfx;
        public AudioClip[] room6300spinSfx;

        [Header("6300 Custom AudioClips")]
        public AudioClip[] jackpot_Trans_Slash;
        public AudioClip jackpot_Trans_RosePop;
        public AudioClip jackpot_ClickReveal;
        public AudioClip jackpot_RevealOthers;
        public AudioClip jackpot_RevealAnim;   
        public AudioClip[] jackpot_Win_Sword;
        public AudioClip[] jackpot_CategoryVO;
        public AudioClip introVO;
        public AudioClip freespinTriggerVO;
        public AudioClip jackpotTriggerVO;
        public AudioClip[] freespinVO;
        public AudioClip[] baseSpinVO;
        public AudioClip bigWinVO;
        public AudioClip megaWinVO;

		[Header("Sounds")]
		public float bgmFadeOutTime = 4f;

		/// <summary>
		/// Set while a symbol sound plays muted, waiting for asWinLine to finish; cleared in
		/// Update.
		/// </summary>
		private bool isPlaySymbol = false;


        public void PlaySfxIntroVO() {
            if (introVO != null)
            {
                PlaySfx(introVO);
            }
        }

        public void PlaySfxFreeSpinIntroVO() {
            if (freespinTriggerVO != null)
            {
                PlaySfx(freespinTriggerVO, asMultiSource[4]);
            }
        }

        public void PlaySfxJackpotIntroVO() {
            if (jackpotTriggerVO != null)
            {
                PlaySfx(jackpotTriggerVO, asMultiSource[4]);
            }
        }

        public void PlaySfxFreeSpinWinVO() {
            // Int Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
            // picked; the array must not be empty.
            int index = Random.Range(0,freespinVO.Length);
            if (freespinVO[index] != null)
            {
                PlaySfx(freespinVO[index], asMultiSource[4]);
            }
        }

        public void PlaySfxNormalWinVO() {
            int index = Random.Range(0,baseSpinVO.Length);
            if (baseSpinVO[index] != null)
            {
                PlaySfx(baseSpinVO[index], asMultiSource[4]);
            }
        }

		public override void BindSfxSources() {
			base.BindSfxSources ();
			// The symbol source is not among the base sources, so it is routed to the SFX mixer
			// group here, after the base binding.
			asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
		}

		/// <summary>
		/// For example, a spin with totalWin 0 keeps fadeTime, while any win gives 15.
		/// </summary>
		protected override float FadeOutTime() {
			float fTime = fadeTime;
			if (spinManager.slotdata.totalWin > 0) {
				fTime = 15;
			}
			return fTime;
		}

		/// <summary>
		/// The clip stays silent while asWinLine plays and becomes audible from that point on once
		/// Update sees the win-line source stop.
		/// </summary>
		public void PlaySymbolSfx(int clipIndex) {
			isPlaySymbol = true;
			asSymbol.volume = 0;
			asSymbol.clip = symbolSfx[clipIndex];
			asSymbol.Play();
		}

		public override void EnterJackpot() {
			base.EnterJackpot();
			/* play trans sound effect */
			PlaySfx(clip.enterJackpotSfx);
		}

		public override void EnterDefault(){
			// Picks the track before the base call, so the base sees the new clip.defaultBgm.
			RandomDefault ();
			base.EnterDefault ();
		}

		protected void RandomDefault(){
			// An empty defaultBgmArray leaves the current defaultBgm in place.
			if (clip.defaultBgmArray.Length == 0) {
				return;
			}
			clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
		}
		protected override void Update() {
			if (isPlaySymbol && !asWinLine.isPlaying) {
				isPlaySymbol = false;
				asSymbol.volume = 1;
			}
			base.Update();
		}
	}
}
