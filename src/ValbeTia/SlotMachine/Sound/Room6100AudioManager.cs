/*
 * Adds room-specific sound effects and voice-overs on top of the shared win-music audio manager.
 * Most effects go to fixed slots 0 to 8 of asMultiSource, so that array needs at least nine
 * sources. Slots from 3 upward ignore a request while their source is still playing. Symbol sounds
 * use their own source, which starts muted and is restored to full volume on the next Update.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6100AudioManager : WinBgmGameAudioManager
    {
        #region VARIABLES AND REFS
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;

        [Header("6100 VO")]
        public AudioClip jackpotVO;
        public AudioClip grandVO;
        public AudioClip majorVO;
        public AudioClip minorVO;
        public AudioClip miniVO;
        public AudioClip bigWinVO;
        public AudioClip megaWinVO;


        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinBGM;
        public AudioClip preFreeSpinEnd;
        public AudioClip preFreeSpinResult;
        

        public AudioClip respinAlertSfx;
        public AudioClip respinReelSpinSfx;
        public AudioClip respinStartSfx;
        public AudioClip wildFlipSfx;
        public AudioClip wildSymHitSfx;
        public AudioClip respinWildSymHitSfx;
        public AudioClip wildTextBlinkSfx;
        public AudioClip megaWinClawAnimSfx;

        private Room6100SpinManager spinManager6100;
        /// <summary>
        /// Set by PlaySymbolSfx and cleared in Update once the symbol source volume has been
        /// raised.
        /// </summary>
        private bool isPlaySymbol = false;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        #endregion


        #region Custom Function
        public override void BindSfxSources()
        {
            base.BindSfxSources();

            // Only asSymbol is routed here; the base call binds the sources it knows about.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            float fadeOutTime = fadeTime;

            // A round with any win swaps the base fadeTime for 15. For example, totalWin 0 returns
            // fadeTime, while totalWin 250 returns 15.
            if (spinManager.slotdata.totalWin > 0)
            {
                fadeOutTime = 15;
            }

            return fadeOutTime;
        }

       
        public void PlayRespinAlertSfxSfx()
        {
            // Slots 0 to 2 have no isPlaying guard, so a new call restarts or overrides whatever
            // those sources are playing.
            PlaySfx(respinAlertSfx, asMultiSource[0], false);
        }

        public void PlayRespinReelSpinSfx()
        {
            PlaySfx(respinReelSpinSfx, asMultiSource[1], false);
        }

        public void StopRespinReelSpinSfx()
        {
            // Stops slot 1 whatever clip it holds, because the reel-spin sound is the only clip
            // placed there.
            asMultiSource[1].Stop();
        }

        public void PlayRespinStartSfx()
        {
            PlaySfx(respinStartSfx, asMultiSource[2], false);
        }

        public void PlayWildFlipSfx()
        {
            //Wild Flip sym before respin.
            if (asMultiSource[3].isPlaying)
                return;

            PlaySfx(wildFlipSfx, asMultiSource[3], false);
        }

        public void PlayWildSymHitSfx()
        {
            // The guard drops a second hit while the first is still sounding, so rapid calls never
            // stack.
            if (asMultiSource[4].isPlaying)
                return;

            PlaySfx(wildSymHitSfx, asMultiSource[4], false);
        }

        public void PlayRespinWildSymHitSfx()
        {
            // This shares slot 4 with PlayWildSymHitSfx, so a normal wild hit and a respin wild
            // hit never overlap.
            if (asMultiSource[4].isPlaying)
                return;

            PlaySfx(respinWildSymHitSfx, asMultiSource[4], false);
        }

        public void PlayWildTextBlinkSfx()
        {
            if (asMultiSource[5].isPlaying)
                return;

            PlaySfx(wildTextBlinkSfx, asMultiSource[5], false);
        }

        public void PlayBigWinVO()
        {
            if (asMultiSource[6].isPlaying)
                return;

            PlaySfx(bigWinVO, asMultiSource[6], false);
        }

        public void PlayMegaWinVO()
        {
            if (asMultiSource[7].isPlaying)
                return;

            PlaySfx(megaWinVO, asMultiSource[7], false);
        }

        public void PlayMegaWinClawAnimSfx()
        {
            if (asMultiSource[8].isPlaying)
                return;  

            PlaySfx(megaWinClawAnimSfx, asMultiSource[8], false);
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // Starting at volume 0 keeps the clip silent during the frame it starts in. clipIndex
            // must be within symbolSfx, or indexing throws.
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            // The null source is passed after the base call; how PlaySfx picks a source for null
            // is decided in the base class.
            PlaySfx(clip.enterJackpotSfx, null, false);
        }

        #endregion

        protected override void Awake()
        {
            // Looked up before base.Awake so the reference exists during the base setup.
            spinManager6100 = FindObjectOfType<Room6100SpinManager>();
            base.Awake();
        }

        // Update is called once per frame
        protected override void Update()
        {
            // This unmutes a symbol clip on the first Update after PlaySymbolSfx. A clip started
            // at volume 0 is heard at volume 1 one frame later.
            if (isPlaySymbol)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }

            base.Update();         
        }
    }
}
