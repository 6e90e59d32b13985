/*
 * Adapts the base win-music audio manager for this room. It lengthens the fade-out after a winning
 * spin, routes a dedicated symbol source through the SFX mixer group, plays indexed symbol clips
 * and adds a jackpot-entry sound.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
	public class Room4300AudioManager : WinBgmGameAudioManager
	{
		protected override float FadeOutTime()
		{
			float fadeOutTime = this.fadeTime;
			// Uses the base fadeTime unless this spin's totalWin is positive; for example, a win
			// of 1 gives 15 seconds.
			if (this.spinManager.slotdata.totalWin > 0L)
			{
				fadeOutTime = 15f;
			}
			return fadeOutTime;
		}

		public override void BindSfxSources()
		{
			base.BindSfxSources();
			// Runs after the base binding, so asSymbol also goes to the SFX group.
			this.asSymbol.outputAudioMixerGroup = this.baseAudio.mixerGroupSfx;
		}

		public void PlaySymbolSfx(int clipIndex)
		{
			this.isPlaySymbol = true;
			// clipIndex must be a valid index into symbolSfx, or the array access throws.
			this.asSymbol.clip = this.symbolSfx[clipIndex];
			this.asSymbol.Play();
		}

		public override void EnterJackpot()
		{
			base.EnterJackpot();
			base.PlaySfx(this.clip.enterJackpotSfx, null, false);
		}

		[Header("Audio Source")]
		public AudioSource asSymbol;

		public AudioSource asBgm;

		public AudioClip[] symbolSfx;

		public AudioClip climaxEnd;

		private bool isPlaySymbol;

		[Header("PreFreeSpin")]
		public AudioClip preFreeSpinSelect;

		[Header("CowBoy")]
		public AudioClip boyShootSfx1;

		public AudioClip boyShootSfx2;

		public AudioClip girlShootSfx;

		public AudioClip popUpWhoosh;

		[Header("Sounds")]
		public float bgmFadeOutTime = 4f;

		public float popUpWhooshWaitTime = 0.25f;
	}
}
