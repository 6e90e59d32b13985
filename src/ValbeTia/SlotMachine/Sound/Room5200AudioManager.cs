/*
 * Adds room-specific sounds to the game audio manager. Pick-game effects play on fixed
 * multi-source slots and per-symbol win sounds on a dedicated source. A random default BGM is
 * chosen each time the default state is entered. Symbol sounds start muted, and Update unmutes
 * them once the win-line source has stopped.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound {
    public class Room5200AudioManager : WinBgmGameAudioManager {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;

        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinBGM;
        public AudioClip preFreeSpinEnd;
        public AudioClip preFreeSpinResult;
        public AudioClip bonusClickTarget;
        public AudioClip bonusCollect;
        public AudioClip bonusFSpinCountUp;
        public AudioClip bonusHitTarget;
        public AudioClip bonusPanelDown;
        public AudioClip bonusPanelUp;

        private Room5200SpinManager spinManager5200;
        private bool isPlaySymbol;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        public override void BindSfxSources() {
            base.BindSfxSources();
            // Routes the symbol source through the SFX mixer group, like the other effect sources.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime() {
            return 0f;
        }

        public void PlayBonusClickSfx() {
            // Each bonus sound uses a fixed multi-source slot; click and collect share slot 1,
            // while the others each have their own slot from 2 to 5.
            PlaySfx(bonusClickTarget, asMultiSource[1], false);
        }

        public void PlayBonusCollectSfx() {
            PlaySfx(bonusCollect, asMultiSource[1], false);
        }

        public void PlayBonusFSpinCountUpSfx() {
            PlaySfx(bonusFSpinCountUp, asMultiSource[2], false);
        }

        public void PlayBonusHitTargetSfx() {
            PlaySfx(bonusHitTarget, asMultiSource[3], false);
        }

        public void PlayBonusPanelDownSfx() {
            PlaySfx(bonusPanelDown, asMultiSource[4], false);
        }

        public void PlayBonusPanelUpSfx() {
            PlaySfx(bonusPanelUp, asMultiSource[5], false);
        }

        public void PlaySymbolSfx(int clipIndex) {
            // The clip starts at volume 0; Update raises it to 1 once asWinLine is no longer
            // playing.
            isPlaySymbol = true;
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot() {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx, null, false);
        }

        protected override void Awake() {
            // The spin manager is looked up before the base Awake runs.
            spinManager5200 = FindObjectOfType<Room5200SpinManager>();
            base.Awake();
        }

        public override void EnterDefault() {
            // The random pick runs before the base enter, so clip.defaultBgm already holds the new
            // choice. An empty array keeps the current clip, and the integer Random.Range makes
            // every index possible.
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault() {
            if (clip.defaultBgmArray.Length == 0) {
                return;
            }
            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
        }

        protected override void Update() {
            if (isPlaySymbol && !asWinLine.isPlaying) {
                isPlaySymbol = false;
                asSymbol.volume = 1f;
            }

            base.Update();
        }
    }
}
