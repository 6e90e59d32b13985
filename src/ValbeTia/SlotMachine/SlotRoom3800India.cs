/*
 * Extends the P039 machine for this room with a jackpot mini-game, a custom big-win panel,
 * localized free-spin text and toasts, per-reel climax frames and win-music handling. The room's
 * spin manager raises a jackpot event, which is handled only while this object is enabled; the
 * handler hides the play panel, opens the jackpot game and fades the music. Awake registers for
 * language changes and starts the normal win music. ReadyToPlay applies the current bet value to
 * the multiplier manager before the base start.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Helper.JsonDataManager;
using ValbeTia.SlotMachine.Managers;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Service;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;



namespace ValbeTia.SlotMachine
{
    public class SlotRoom3800India : SlotMachineP039, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set when a jackpot game opens; Awake clears it.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField]
        private SlotGameToast toast;

        private Room3800BetMultiplyManager betManager3800;
        private UnityEngine.Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        private ICustomAudioV2 customAudioV2;

        /// <summary>
        /// Subscribed here and removed in OnDisable, so the jackpot event is handled only while the
        /// machine is enabled.
        /// </summary>
        private void OnEnable()
        {            
            Room3800SpinManager.OnTriggerJackpotEventRoom3800 += InitializeJackpot;  
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room3800SpinManager.OnTriggerJackpotEventRoom3800 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // No valid jackpot: the finishing callback runs immediately and no game is opened.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction.Invoke();
                return;
            }

            inJackpotMode = true;
            playController.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            
            (audioManager as Room3800AudioManager).PlayBGMFadeOut();
        }
        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            betManager3800 = FindObjectOfType<Room3800BetMultiplyManager>();
            WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
            LanguageManager.Register(this);
        }

        /// <summary>
        /// Passes the whole total win as the target with the counter starting at 0; whichever
        /// ICustomBigWin component sits on bigWinContent runs the display.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in freespinObj)
            {
                // The locale code's numeric value indexes freespinTxt, so that array needs one
                // sprite per locale code in enum order.
                item.sprite = freespinTxt[(int)(data.localeCode)];
            }
            toast.UpdateLocaleData(data.room3800NormToast, data.room3800FreeToast, data.room3800SpinningToast);

        }

        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// Moves the highlight by hiding the previous reel's frame and showing this reel's frame;
        /// index 2 hides frame 1 and shows frame 2.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int currentReel = reelIndex;
            if(reelClimaxFrame != null)
            {
                reelClimaxFrame[currentReel - 1].SetActive(false);
                reelClimaxFrame[currentReel].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if(reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// Reads from the audio manager's clip set, not from reelClimaxSoundSet.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        protected override void ReadyToPlay()
        {
            // Passes one less than the bet value, so bet value 3 sends 2. isLastLogin is cleared
            // before the base ReadyToPlay runs.
            betManager3800.GameMultiply(spinManager.slotdata.betValue - 1, true);
            isLastLogin = false;
            base.ReadyToPlay();
        }

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2()
        {
            if (customAudioV2 == null)
            {
                customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
            }
            return customAudioV2;
        }

        
    }

    
}
