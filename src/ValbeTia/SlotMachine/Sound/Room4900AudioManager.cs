// Project class (was missing): room 4900's audio, written from its callers (Room4900SpinManager, Room4900LineManager, Room4900RaReelManager, SlotMachineP050).
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// Audio for this room: the re-spin and normal music, the high-pay reel sound, the intro sound
    /// the wild reel's eagle and light-beam sounds, and one sound per winning high-pay symbol or wild.
    /// </summary>
    public class Room4900AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioClip[] symbolSfx;
        public AudioClip respinBgm, highPayReelSfx, introSfx;
        public AudioClip wildAnimateSfx, wildAppearSfx, lightBeamSfx;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        /// <summary>
        /// Re-spins play their own music on the main BGM source; PlayNormalBGM puts the default
        /// music back.
        /// </summary>
        public void PlayRespinBGM()
        {
            if (baseAudio.asBGM.clip == respinBgm)
                return;
            baseAudio.asBGM.clip = respinBgm;
            baseAudio.asBGM.Play();
        }

        public void PlayNormalBGM()
        {
            if (baseAudio.asBGM.clip == clip.defaultBgm)
                return;
            baseAudio.asBGM.clip = clip.defaultBgm;
            baseAudio.asBGM.Play();
        }

        public void PlayHighPayReelSfx()
        {
            PlaySfx(highPayReelSfx);
        }

        public void PlayIntroSfx()
        {
            PlaySfx(introSfx);
        }

        public void PlayWildAnimateSfx()
        {
            PlaySfx(wildAnimateSfx);
        }

        public void PlayWildAppearSfx()
        {
            PlaySfx(wildAppearSfx);
        }

        public void PlayLightBeamSfx()
        {
            PlaySfx(lightBeamSfx);
        }
    }
}
