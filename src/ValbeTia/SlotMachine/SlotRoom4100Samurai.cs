/*
 * Builds the Samurai room machine on the P042 configuration: three rows, big-win content, a
 * jackpot mini-game, localized free-spin sprites and toast text, and per-reel climax frames. While
 * enabled it listens to ReelSpinManagerV3.OnTriggerJackpotEventV2 and starts the jackpot game when
 * a jackpot with a positive amount arrives. The custom audio helper is created on first request,
 * with isWinBgm choosing the win-BGM or win-line variant.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom4100Samurai : SlotMachineP042, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public Game.JackpotGameManager jackpotGame;
        public bool inJackpotMode = false;
        
        [SerializeField]
        private Component.SlotGameToast toast;
        
        private Coroutine coinLoopBgm;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        private ICustomAudioV2 customAudioV2;

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;

            // Win-BGM rooms start on the normal win music; the instance then registers with
            // LanguageManager.
            if (isWinBgm)
            {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }
            ValbeTia.Utils.LanguageManager.Register(this);
        }

        /// <summary>
        /// Subscribed on enable and removed in OnDisable, so the handler is attached only while the
        /// object is active.
        /// </summary>
        private void OnEnable() {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable() {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }
        
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null) {
            // No jackpot (type -1) or a non-positive amount runs onFinishedAction at once.
            // Otherwise jackpot mode is flagged, the play panel hidden and the music faded, then
            // the jackpot game object is activated and given the type, amount and callback.
            if (jackpotType == -1 || jackpotWinAmount <= 0) {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            // Shows the amount in slotdata.totalWin, which ResultPresentation sets just before
            // calling this.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int Rows()
        {
            return 3;
        }
        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
        }

        /// <summary>
        /// freespinTxt is indexed by the locale code, so it needs a sprite for each code value;
        /// every free-spin sprite gets the same one.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach(var sp in freespinObj)
            {
                sp.sprite = freespinTxt[(int)data.localeCode];
            }

            toast.UpdateLocaleData(data.room4100NormToast, data.room4100FreeToast, data.room4100SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Hides the previous reel's frame and shows the given one, so the highlight moves reel by
        /// reel; reelIndex must be at least 1 because index minus one is used.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int currentIndex = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[currentIndex - 1].SetActive(false);
                reelClimaxFrame[currentIndex].SetActive(true);

            }
        }

        /// <summary>
        /// Hides every climax frame; nothing happens when the array is null.
        /// </summary>
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the clip at index from the audio manager's reelClimaxSequences, the first by
        /// default.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        protected override void ReadyToPlay()
        {
            // isLastLogin is cleared before the base ready step runs.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        /// <summary>
        /// Created once and cached: isWinBgm picks WinBgmCustomAudioV2, otherwise
        /// WinLineCustomAudioV2, both bound to this machine's audio manager.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2() {
            if (customAudioV2 == null) {
                if (isWinBgm) {
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                }
                else {
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
                }
            }
            return customAudioV2;
        }
    }
}
