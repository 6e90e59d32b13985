/*
 * Adds room audio on top of WinBgmGameAudioManager. It routes a dedicated symbol source through
 * the SFX mixer group, picks symbol win clips by icon code and kind count, and plays jackpot,
 * line-win, full-reel and reel-stop effects on fixed sources. Symbol clips set isPlaySymbol, and
 * Update resets the symbol source's volume to 1 once the win-line source has stopped. Default
 * background music starts only outside free spins.
 */
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
	using UnityEngine;

	public class Room5500AudioManager : WinBgmGameAudioManager
	{
		[Header ("Sounds")]
		public float bgmFadeOutTime = 4;

		[Header ("Audio Source")]
		public AudioSource asSymbol;
		public AudioSource asBgm;
		public AudioClip wildAppearSfx;

		[Header ("Win Symbol")]
		public AudioClip sfxFullReelSymbol;
		public AudioClip[] sfxLineWin;
		public AudioClip wildSfx;
		public AudioClip[] sfxPJL;
		public AudioClip[] sfxXMQ;
		public AudioClip[] sfxWDL;
		public AudioClip[] sfxWS;
		public AudioClip[] sfxBeer;
		public AudioClip[] sfxShoes;
		public AudioClip[] sfxFan;
		public AudioClip[] sfxHairFork;
		public AudioClip[] fullSymReelStopSfx;
		public AudioClip jackpotPopUpSfx;

		[Header ("FullScreen Voice Over")]
		public AudioClip[] room5500_fullscreen_VO;
		public AudioClip fullscreenTextShowSfx;

		private bool isPlaySymbol;

		public override void BindSfxSources()
		{
			base.BindSfxSources ();
			// Runs the base binding first, then routes asSymbol through the same SFX mixer group.
			asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
		}

		protected override float FadeOutTime ()
		{
			// Returning 0 gives the base class a zero fade-out time.
			return 0;
		}

		public void PlayJackpotPopUp()
		{
			// The jackpot pop-up and full-reel sounds share slot 5 of asMultiSource, and
			// StopFullReelSymSfx stops whatever that source is playing.
			PlaySfx (jackpotPopUpSfx, asMultiSource[5], false);
		}

		public void PlayLineWinSfx(int line)
		{
			// line is used as a 0-based index into sfxLineWin.
			PlaySfx (sfxLineWin[line], asWinLine, false);
		}

		public void PlayFullReelSymSfx()
		{
			PlaySfx (sfxFullReelSymbol, asMultiSource[5], false);
		}

		public void StopFullReelSymSfx()
		{
			if( asMultiSource[5] != null )
			{
				asMultiSource[5].Stop();
			}
		}

		public void PlaySymbolSfx(int icon, int numOfKind)
		{
			AudioClip clip = null;
			clip = DefineSymbolSfx( icon, numOfKind );

			// Assigning the clip replaces whatever asSymbol was playing, and an unknown icon still
			// sets isPlaySymbol with a null clip.
			isPlaySymbol = true;
			asSymbol.clip = clip;
			asSymbol.Play();
		}

		public void PlayFullScreenSymbolSfx(int icon)
		{
			AudioClip clip = null;
			clip = DefineFullScreenSymbolSfx( icon );
			isPlaySymbol = true;
			asSymbol.clip = clip;
			asSymbol.Play();
		}

		public void PlayReelStopSfx(int count)
		{
			// A count past the end of the array plays nothing, so extra reel stops are silent.
			if( count < fullSymReelStopSfx.Length )
			{
				PlaySfx (fullSymReelStopSfx[count], asSymbol, false);
			}
		}

		public void StopSymbolSfx()
		{
			if( asSymbol != null )
			{
				asSymbol.Stop();
			}
		}

		public override void EnterDefault()
		{
			// In free-spin mode the default music is left untouched.
			if( spinManager.enterFreeSpinMode )
				return;
			
			switch( playMode )
			{
			// default falls through to Continuous, so any other play mode uses the base BGM
			// source.
			default:
			case BGMPlayMode.Continuous :
				
				baseAudio.asBGM.clip = clip.defaultBgm;
				baseAudio.asBGM.Play();
				
				break;
			case BGMPlayMode.OnlyWhenSpinning :
				asBGMInSpin.clip = clip.defaultBgm;
				asBGMInSpin.Play();
				
				// The in-spin clip starts, but its mixer volume is set to -80 dB, which keeps it
				// near silent until something raises it.
				mixerGroupBGMInSpin.audioMixer.SetFloat( "volumeBGMInSpin", -80 );
				break;
			}
			
			if (asAmbience != null)
			{
				PlayAmbienceSfx (clip.normalModeAmbience, true);
			}
		}

		private AudioClip DefineSymbolSfx( int icon, int numOfKind )
		{
			// Kind counts start at 3, so 3 of a kind uses element 0 and 5 of a kind uses element
			// 2; a count below 3 gives a negative index. Wild codes ignore the count.
			int tempNum = numOfKind - 3;
			AudioClip audio = null;
			switch( icon )
			{
			case 1: // wild
			case 8021: // expandable wild
			case 8031:
			case 801301:
				audio = wildSfx;
				break;
			case 201:
				audio = sfxPJL[ tempNum ];
				break;
			case 202:
				audio = sfxXMQ[ tempNum ];
				break;
			case 203:
				audio = sfxWDL[ tempNum ];
				break;
			case 204:
				audio = sfxWS[ tempNum ];
				break;
			case 101:
				audio = sfxBeer[ tempNum ];
				break;
			case 102:
				audio = sfxShoes[ tempNum ];
				break;
			case 103:
				audio = sfxFan[ tempNum ];
				break;
			case 104:
				audio = sfxHairFork[ tempNum ];
				break;
			
			default:
				Debug.LogWarning( "Wrong Icon: " + icon );
				audio = null;
				break;
			}

			return audio;
		}

		private AudioClip DefineFullScreenSymbolSfx(int icon)
		{
			AudioClip audio = null;
			switch( icon )
			{
			// Every wild code maps to voice-over 0, and the paying symbols map to 1 to 8 in the
			// order 201 to 204, then 101 to 104. Unknown codes return null.
			case 1: // wild
				audio = room5500_fullscreen_VO[0];
				break;
			case 8021: // expandable wild
				audio = room5500_fullscreen_VO[0];
				break;
			case 8031: // expandable wild
				audio = room5500_fullscreen_VO[0];
				break;
			case 801301: // expandable wild
				audio = room5500_fullscreen_VO[0];
				break;
				
			case 201:
				audio = room5500_fullscreen_VO[1];
				break;
			case 202:
				audio = room5500_fullscreen_VO[2];
				break;
			case 203:
				audio = room5500_fullscreen_VO[3];
				break;
			case 204:
				audio = room5500_fullscreen_VO[4];
				break;

			case 101:
				audio = room5500_fullscreen_VO[5];
				break;
			case 102:
				audio = room5500_fullscreen_VO[6];
				break;
			case 103:
				audio = room5500_fullscreen_VO[7];
				break;
			case 104:
				audio = room5500_fullscreen_VO[8];
				break;

			default:
				Debug.LogWarning( "Wrong Icon: " + icon );
				audio = null;
				break;
			}
			
			return audio;
		}

		public override void EnterJackpot()
		{
			base.EnterJackpot ();
			PlaySfx (clip.enterJackpotSfx, null, false);
		}

		protected override void Update()
		{
			// After a symbol clip started, the first frame the win-line source is silent clears
			// the flag and sets the symbol volume back to 1. The base Update still runs every
			// frame.
			if( isPlaySymbol && !asWinLine.isPlaying )
			{
				isPlaySymbol = false;
				asSymbol.volume = 1;
			}
			base.Update();
		}
	}
}
