/*
 * Audio manager for room 4100. It adds a dedicated symbol audio source routed through the sfx
 * mixer group, an optional random choice of default music, a 15 s fade after winning spins and an
 * extra sound when a jackpot starts.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound{
    public class Room4100AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
		public AudioClip[] symbolSfx;
        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinBGM;
        public AudioClip preFreeSpinEnd;
        public AudioClip preFreeSpinResult;

		bool isPlaySymbol;

        Room4100SpinManager spinManager4100;

        protected override void Awake()
        {
            // Looked up before base.Awake; RandomDefault depends on it.
            spinManager4100 = FindObjectOfType<Room4100SpinManager>();
            base.Awake();
        }

        public override void EnterDefault()
        {
            // The choice is made before the base call, so clip.defaultBgm has already been
            // replaced when base.EnterDefault runs.
            RandomDefault();
            base.EnterDefault();
        }

        public void RandomDefault()
        {
            // With an empty array, or random music turned off, the current defaultBgm is kept.
            // Otherwise Random.Range's exclusive upper bound lets every index be chosen.
            if (clip.defaultBgmArray.Length == 0 || !spinManager4100.IsRandomBgm())
            {
                return;
            }
            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
        }

        protected override float FadeOutTime()
        {
            float duration = fadeTime;

            // Any winning spin lengthens the fade to 15 s; otherwise fadeTime is used.
            if (spinManager.slotdata.totalWin > 0)
            {
                duration = 15f;
            }
            
            return duration;
        }

		public override void BindSfxSources ()
		{
			base.BindSfxSources ();

			asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
		}

		public void PlaySymbolSfx(int clipIndex){
			isPlaySymbol = true;
            // Reuses the single symbol source, so a new symbol sound cuts off the one still
            // playing.
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

		public override void EnterJackpot ()
		{
			base.EnterJackpot();

			// Plays enterJackpotSfx on top of whatever the base jackpot entry starts.
			PlaySfx(clip.enterJackpotSfx, null, false);
		}
    }
}
