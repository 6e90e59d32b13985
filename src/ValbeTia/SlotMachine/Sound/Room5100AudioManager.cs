/*
 * Extends the win-BGM audio manager with a symbol sound channel, random default BGM selection, and
 * a BGM fade that lasts longer after a win. PlaySymbolSfx starts a symbol clip muted and sets
 * isPlaySymbol. Update raises it to full volume once asWinLine stops, so the symbol sound is heard
 * only after the win-line sound ends. PlayBGMFadeOut tweens the in-spin BGM mixer volume from 0 to
 * −80 dB over FadeOutTime.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
        public class Room5100AudioManager : WinBgmGameAudioManager
        {
            [Header("Audio Source")]
            public AudioSource asSymbol;
            public AudioSource asBgm;

            public AudioClip wildAppearSfx;
            public AudioClip[] symbolSfx;

            [Header("Sounds")]
            public float bgmFadeOutTime = 4f;

            bool isPlaySymbol;

            public override void BindSfxSources()
            {
                base.BindSfxSources();

                // Routes the symbol source through the shared SFX mixer group.
                asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            }

            protected override float FadeOutTime()
            {
                var timer = fadeTime;
                if (this.spinManager.slotdata.totalWin > 0) {
                    // Any win stretches the fade to 15 s. Otherwise fadeTime is used.
                    timer = 15;
                }
                return timer;
            }

            public void PlaySymbolSfx(int clipIndex)
            {
                isPlaySymbol        = true;
                // The clip starts muted. Update sets the volume to 1 once the win-line source goes
                // quiet.
                asSymbol.volume     = 0f;
                asSymbol.clip       = this.symbolSfx[clipIndex];
                asSymbol.Play();
            }

            public override void EnterJackpot ()
            {
                base.EnterJackpot ();
                PlaySfx (this.clip.enterJackpotSfx);
            }

            public override void EnterDefault ()
            {
                // The default BGM is picked before the base entry runs, so the base entry sees the
                // new choice.
                RandomDefault();
                base.EnterDefault();
            }

            protected void RandomDefault()
            {
                if(this.clip.defaultBgmArray.Length == 0)
                {
                    return;
                }
                // The integer Random.Range excludes its upper bound, so any index from 0 to Length
                // − 1 can be picked.
                this.clip.defaultBgm = this.clip.defaultBgmArray[UnityEngine.Random.Range(0, this.clip.defaultBgmArray.Length)]; 
            }

            public override void PlayBGMFadeOut()
            {

                Debug.Log("the music stopped????????");
                // Continuous mode leaves the BGM alone. In free spin, the in-spin BGM drops
                // straight to −80 dB with no tween.
                if (this.playMode == BGMPlayMode.Continuous)
                {
                    return;
                }
                if (this.spinManager.currentMode == SpinManager.Mode.FreeSpin)
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                    return;
                }

                var fadeSec = FadeOutTime();
                fadeOutBGMTween = LeanTween.value(this.gameObject, 0f, -80f, fadeSec).setOnUpdate((float val) => { mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val); }).id;
            }

            protected override void Update()
            {
                // Unmutes the symbol source only after the win-line source has finished, then
                // clears the flag so this runs once per symbol clip.
                if (this.isPlaySymbol && !this.asWinLine.isPlaying)
                {
                    this.isPlaySymbol   = false;
                    this.asSymbol.volume = 1f;
                }
                base.Update();
            }
        } 
}
