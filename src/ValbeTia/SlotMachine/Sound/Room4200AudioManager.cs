/*
 * Room audio manager built on the win BGM manager. It adds a symbol sound source on the SFX mixer
 * group, picks a random default BGM on each entry to default mode, and plays the enter-jackpot
 * sound on jackpot entry. Symbol clips start silent and Update unmutes them once the win-line
 * source stops. PlayBGMFadeOut mutes the in-spin BGM group to -80 dB.
 */
using UnityEngine;
using System;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room4200AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip[] symbolSfx;

        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinResult;
        public AudioClip preFreeSpinRevealSelected;
        public AudioClip preFreeSpinRevealOthers;
        public AudioClip preFreeSpinShowSelection;

        bool isPlaySymbol;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4.0f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();

            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            return 0f;
        }

        /// <summary>
        /// clipIndex must lie within symbolSfx; a second call before the unmute restarts the
        /// source, silent, with the new clip.
        /// </summary>
        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0.0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        public override void EnterDefault()
        {
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0)
            {
                return;
            }

            // With int bounds the upper limit is excluded, so any index from 0 to Length - 1 can
            // be chosen; an empty array keeps the current defaultBgm.
            clip.defaultBgm = clip.defaultBgmArray[UnityEngine.Random.Range(0, clip.defaultBgmArray.Length)];
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // Continuous play mode skips muting entirely, and mode 1 mutes at once; any other mode
            // tweens over FadeOutTime, which is 0 here.
            if (playMode == BGMPlayMode.Continuous)
            {
                return;
            }

            if (spinManager.currentMode == 1)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                return;
            }


            float tweenTime = FadeOutTime();
            fadeOutBGMTween = LeanTween.value(gameObject, 0, -80f, tweenTime)
                .setOnUpdate(
                (float val) =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
        }

        protected override void Update()
        {

            if (isPlaySymbol && asWinLine.isPlaying == false)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1.0f;
            }
            base.Update();
        }

    }
}
