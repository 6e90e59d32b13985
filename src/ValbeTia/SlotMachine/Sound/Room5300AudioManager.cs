/*
 * Room 5300 audio built on the win bgm manager. It picks a random default bgm when entering
 * default and plays the jackpot entry sound early. Symbol clips start muted and are unmuted by
 * Update once the win line source stops. The in-spin bgm mixer group is faded to -80 over a time
 * that grows to 15 seconds after a win.
 */
using UnityEngine;
using ValbeTia.Localization;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// audio for room 5300
    /// </summary>
    public class Room5300AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")] 
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;
        bool isPlaySymbol;

        [Header("Sounds")] public float bgmFadeOutTime = 4f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Routes the symbol source through the same sfx mixer group as the base sources.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            // Uses fadeTime with no win; any positive totalWin stretches the fade to 15 seconds.
            float downTime = fadeTime;
            if (spinManager.slotdata.totalWin > 0)
            {
                downTime = 15f;
            }

            return downTime;
        }

        /// <summary>
        /// play symbol sfx
        /// </summary>
        public void PlaySymbolSfx(int clipIndex)
        {
            // Starts silent. Update raises the volume to 1 on the first frame asWinLine is not
            // playing, so the symbol clip is heard only after the win line sound ends.
            isPlaySymbol = true;
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }
        
        /// <summary>
        /// enter jp
        /// </summary>
        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx); //early play
        }

        public override void EnterDefault()
        {
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault()
        {
            // An empty array leaves defaultBgm unchanged; otherwise any index from 0 to Length - 1
            // can be picked.
            if (clip.defaultBgmArray.Length == 0)
                return;
            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
        }

        /// <summary>
        /// overwrite, fade out this bgm simmilar like free spin fade out tween
        /// </summary>
        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // In Continuous mode the background music is left playing.
            if(playMode == BGMPlayMode.Continuous) return;
            // During free spins the in-spin bgm is cut straight to -80 without a tween.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                return;
            }

            var totalTime = FadeOutTime();
            // Tweens the mixer value from 0 to -80 over FadeOutTime and keeps the tween id in
            // fadeOutBGMTween.
            fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, totalTime).setOnUpdate((float val) =>
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
            }).id;
        }

        protected override void Update()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1f;
            }

            base.Update();
        }
    }
}
