/*
 * Extends the game audio manager with a source for symbol sounds, room clips, and entry sounds for
 * bonus and jackpot. It also adds a background-music fade-out whose speed depends on the spin mode
 * and the win. The fade drives the mixer parameter "volumeBGMInSpin" from 0 to -80 and keeps the
 * tween id in fadeOutBGMTween.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3100AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioClip[] symbolSfx;
        public AudioClip freeSpinNoHit, popUpBGM,gamePanel,enterBasespinSfx;
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;
        }
        #region PUBLIC_VARIABLES
        #endregion
        #region PUBLIC_RUNTIME_METHODS
        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Symbol sounds go through the same SFX mixer group as the other effects.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }
        
        public void PlaySymbolSfx(int clipIndex)
        {
            // clipIndex must be within symbolSfx; each call replaces the clip on the single
            // source, cutting off any symbol sound still playing.
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterBonus()
        {
            base.EnterBonus();
            // The entry sound plays after the base bonus handling.
            PlaySfx(clip.enterBonusSfx, null, false);
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx, null, false);
        }
        
        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // Continuous play mode leaves the background music untouched.
            if (playMode == BGMPlayMode.Continuous)
                return;

            if (spinManager.currentMode == SpinMode.AutoSpin)
            {
                // Auto spin mutes the music at once, without a tween.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
                return;
            }
            
            if(spinManager.slotdata.totalWin > 0) {
                // After a win the music fades over 0.2 s; with no win it fades over FadeOutTime,
                // which is 4 s by default.
                fadeOutBGMTween =
                LeanTween.value(gameObject, 0, -80, 0.2f).setOnUpdate(val =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
                return;
            }
            
            fadeOutBGMTween =
                LeanTween.value(gameObject, 0, -80, FadeOutTime()).setOnUpdate(val =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
            
        }

        #endregion
    }
}
