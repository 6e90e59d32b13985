/*
 * Controls the win music level through the "volumeWin" mixer parameter and changes how the in-spin
 * BGM fades out. WinBgmFadeInOut sets a start and an end level and turns on Update, which lerps
 * the mixer value over expectedTime seconds. ChangeWinBgm swaps the win clip and sets the level to
 * -80, so a later fade-in raises it. The static helpers let callers that hold a plain
 * GameAudioManager reach these methods, logging an error when the scene's manager is another type.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class WinBgmGameAudioManager : GameAudioManager
    {
        [SerializeField]
        protected float fadeTime = 4f;

        private float startingTime;

        private float elapseTime;
        /// <summary>
        /// Length of the win music fade in seconds; for example 0.1 s after the start percentage is
        /// 0.5, so a fade from -80 to 0 sets the mixer to -40.
        /// </summary>
        private float expectedTime = 0.2f;
        private float percentage;
        private float startingValue;
        private float endingValue;
        /// <summary>
        /// Set by WinBgmFadeInOut and cleared by Update once the lerp reaches its end.
        /// </summary>
        private bool updateValue = false;

        protected virtual void Update()
        {
            if (updateValue)
            {
                elapseTime = Time.time - startingTime;
                percentage = elapseTime / expectedTime;
                // Clamping to 1 makes the last frame write exactly endingValue before the fade
                // stops.
                if (percentage >= 1.0f)
                {
                    percentage = 1.0f;
                    updateValue = false;
                }
                mixerWinBgm.audioMixer.SetFloat("volumeWin", Mathf.Lerp(startingValue, endingValue, percentage));// for lerps use .0f insted of 0
            }
        }

        public void ChangeWinBgm(AudioClip soundToPlay, bool looping = true)
        {
            if (asWinBgm != null)
            {
                asWinBgm.clip = soundToPlay;
                asWinBgm.loop = looping;
                asWinBgm.Play();

    // A zero-length tween that writes -80 to volumeWin, so the new clip stays silent until
    // WinBgmFadeInOut(true) raises it.
    LeanTween.value(gameObject, 0, -80, 0).setOnUpdate(
                (float v) =>
                {
                    mixerWinBgm.audioMixer.SetFloat("volumeWin", -80);
                });

                float currentMixerVol = 0;
                mixerWinBgm.audioMixer.GetFloat("volumeWin", out currentMixerVol);
            }
        }

        public void WinBgmFadeInOut(bool fadeInOut)
        {
            // The win music level is left unchanged while a big win is showing.
            if (spinManager.inBigWin)
            {
                return;
            }

            // true fades in from -80 to 0, false fades out from 0 to -80.
            startingValue = fadeInOut ? -80 : 0; // state(on or off) change volume level to 0 (no fade effect) / -80 (fade in/ out effect)
            endingValue = fadeInOut ? 0 : -80; // state(on or off) switch changes volume level. 0 will transition to -80 volume int & vice versa

            float volume = 0;
            mixerWinBgm.audioMixer.GetFloat("volumeWin", out volume);
            // A fade starts only when the current level is more than 5 from the target; for
            // example a fade-in at -3 does nothing, while one at -80 starts. The fade always
            // begins at startingValue, not at the current level.
            if (Mathf.Abs(volume - endingValue) > 5)
            {
                startingTime = Time.time;
                updateValue = true;
            }
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // In Ordered play mode the in-spin music is left at its level.
            if (playMode == BGMPlayMode.Ordered)
            {
                return;
            }

            // In auto spin the in-spin BGM drops to -80 at once; otherwise it tweens from 0 to -80
            // over FadeOutTime seconds, and the id is kept in fadeOutBGMTween.
            if (spinManager.currentMode == SpinManager.SpinType.AutoSpin)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else
            {
                float fadeTime = FadeOutTime();
                fadeOutBGMTween = LeanTween.value(gameObject, 0, -80, fadeTime).setOnUpdate(
                    (float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
            }
        }

        public static void BgmFadeInOutWith(GameAudioManager audioManager, bool isFadeInOut)
        {
            // The type is checked before the cast, so a scene with a plain GameAudioManager gets a
            // logged error and no call.
            if (audioManager is WinBgmGameAudioManager)
            {
                (audioManager as WinBgmGameAudioManager).WinBgmFadeInOut(isFadeInOut);
            }
            else
            {
                Debug.LogError("!! Not playing winBgmFadeInOut, due to mismatched GameAudioManager in the game scene. Please inherit the correct type: WinBgmGameAudioManager");
            }
        }

        public static void ChangeWinBgmWith(GameAudioManager audioManager, AudioClip soundToPlay, bool looping = true)
        {
            if (audioManager is WinBgmGameAudioManager)
            {
                (audioManager as WinBgmGameAudioManager).ChangeWinBgm(soundToPlay, looping);
            }
            else
            {
                Debug.LogError("!! Not playing ChangeWinBgm, due to mismatched GameAudioManager in the game scene. Please inherit the correct type: WinBgmGameAudioManager");
            }
        }
    }
}
