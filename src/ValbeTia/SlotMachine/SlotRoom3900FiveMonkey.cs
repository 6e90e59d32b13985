/*
 * Room 3900 machine built on P040 with 3 rows and 1 line. While enabled it listens to the spin
 * manager's jackpot event and opens the jackpot game. It also swaps the localized free-spin
 * sprites and toast text, drives the per-reel climax frames, and creates its custom audio once on
 * first request.
 */
using UnityEngine;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine {
    public class SlotRoom3900FiveMonkey : SlotMachineP040, Extra.ICustomEffect, Sound.ISupportCustomAudioV2, ILanguageManager {
        [SerializeField]
        private Component.SlotGameToast toast;
        public GameObject bigWinContent;
        [HeaderAttribute("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;
        public Game.JackpotGameManager jackpotGame;
        public bool inJackpotMode;

        private Coroutine coinLoopBgm;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        private Sound.ICustomAudioV2 customAudioV2;

        /// <summary>
        /// Subscribes to the static event in OnEnable and removes the handler in OnDisable, so only
        /// enabled instances react.
        /// </summary>
        private void OnEnable() {
            SlotMachine.Room3900SpinManager.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable() {
            base.OnDisable();
            SlotMachine.Room3900SpinManager.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        /// <summary>
        /// Jackpot type -1 or a zero amount means no jackpot and only runs the callback. Otherwise
        /// the play panel is hidden and the jackpot game receives the callback to run when it
        /// finishes.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null) {
            if (jackpotType == -1 || jackpotWinAmount <= 0) {
                onFinishedAction();
                return;
            }
            inJackpotMode = true;
            playController.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        /// <summary>
        /// Starts outside jackpot mode with the normal win BGM and registers for language changes.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            inJackpotMode = false;
            Sound.WinBgmGameAudioManager.ChangeWinBgmWith(audioManager,
            audioManager.clip.normalWinBgm, true);
            LanguageManager.Register(this);
        }

        /// <summary>
        /// The content object must implement ICustomBigWin; it receives the win stored in slotdata.
        /// </summary>
        public override void ShowBigWin() {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int Rows() {
            return 3;
        }

        public override int TotalLines() {
            return 1;
        }

        public override void CancelCoinBgm() {
            GetCustomAudioV2().StopSfx();
            Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        /// <summary>
        /// freespinTxt is indexed by the locale code, so its order must match the locale enum.
        /// </summary>
        public void ChangeLanguage(LanguageData data) {
            foreach (SpriteRenderer s in freespinObj) {
                s.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room3900NormToast, data.room3900FreeToast, data.room3900SpinningToast);
        }

        #region ICustomEffect
        public GameObject[] customReelClimax {
            get {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// Moves the climax frame from the previous reel to this one, so reelIndex must be at least
        /// 1.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex) {
            int index = reelIndex;
            if (reelClimaxFrame != null) {
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }

        public void ResetCustomReelClimax() {
            if (reelClimaxFrame != null) {
                for (int i = 0; i < reelClimaxFrame.Length; i++) {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reads from the audio manager's sequences, not from reelClimaxSoundSet.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0) {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

        protected override void ReadyToPlay() {
            isLastLogin = false;
            base.ReadyToPlay();
        }

        #region Extra Audio For Last Reel
        /// <summary>
        /// Created on first request and reused afterwards.
        /// </summary>
        public Sound.ICustomAudioV2 GetCustomAudioV2() {
            if(customAudioV2 == null) {
                customAudioV2 = new Sound.WinBgmCustomAudioV2(audioManager, this);
            }
            return customAudioV2;
        }
        #endregion
    }
}
