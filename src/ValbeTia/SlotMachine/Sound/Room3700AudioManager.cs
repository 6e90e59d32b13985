/*
 * Adds room-specific sound on top of the game audio manager. It holds extra sources for symbol
 * sounds, background music and a looping free-spin sound, plus clips for free spins, sticky wilds
 * and a custom animation. It routes the symbol source to the SFX mixer group and plays a clip on
 * entering bonus or jackpot after the base behaviour. It also chooses how fast background music
 * fades when a spin ends.
 */
namespace ValbeTia.SlotMachine.Sound
{
    using System;
    using UnityEngine;
    using ValbeTia.Model;
    using ValbeTia.Utils;
    using GameServerExtension = ValbeTia.SlotMachine.GameServerExtension;
    using GameServer = OneSGameServer.GameServer;

    public class Room3700AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioSource asLoopFreeSpinSpining;
        public AudioClip[] symbolSfx;
        public AudioClip enterFreeSpinBgm;
        public AudioClip freeSpinSelectSfx;
        public AudioClip[] freeSpinSelectionSfx;
        public AudioClip freeSpinIntroSfx;
        public AudioClip[] stickyWildSfx;
        public AudioClip appearStickyWildSfx;

        [Header("CustomSpartaAnimation")]
        public AudioClip arrowStrikeSfx;
        public AudioClip[] chracterDieSfx;
        public AudioClip shieldUpSfx;

        public AudioClip zoomInPanelSfx;
        public AudioClip zoomOutPanelSfx;

        public AudioClip groupSpartaDefendSfx;
        public AudioClip groupSpartaRestoreSfx;

        public AudioClip randomSpartaSfx;
        public AudioClip randomSpartaDeactiveSfx;
       
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        
        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;
        }
      
        public override void BindSfxSources()
        {
            base.BindSfxSources();               
            // Runs after the base binding, so the room's own symbol source also goes through the
            // SFX mixer group.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }
               
        /// <summary>
        /// clipIndex must be inside symbolSfx. Play restarts the source, which cuts off any symbol
        /// sound still playing.
        /// </summary>
        public void PlaySymbolSfx(int clipIndex)
        {
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }
        
        public override void EnterBonus()
        {
            base.EnterBonus();
            PlaySfx(clip.enterBonusSfx);
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }
        
        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // With playMode 0 the music is left unchanged.
            if (playMode == 0)
                return;

            // There are three cases. In mode 1 the volume drops to -80 at once. With a win it
            // tweens from 0 to -80 in 0.2 s. Otherwise it tweens over FadeOutTime, 4 s by default.
            // Tween ids are kept in fadeOutBGMTween.
            if (spinManager.currentMode == 1)
            {
                // Instantly quiet the music
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else if(spinManager.slotdata.totalWin > 0)
            {
                fadeOutBGMTween = LeanTween.value(this.gameObject, 0, -80, 0.2f).setOnUpdate(
                    (float val) => {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
            }
            else
            {
                fadeOutBGMTween = LeanTween.value(this.gameObject, 0, -80, FadeOutTime()).setOnUpdate(
                    (float val) => {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
            }
        }

        public void PlayRandomStickyWild()
        {
            // The integer Random.Range excludes its maximum, so with 3 clips the index is 0, 1 or
            // 2.
            int randomNum = UnityEngine.Random.Range(0, stickyWildSfx.Length);
            PlaySfx(stickyWildSfx[randomNum]);
        }

        public void StopFreeSpinLoop()
        {
            asLoopFreeSpinSpining.Stop();
        }
    }
}
