/*
 * Runs this room's slot machine on top of SlotMachineP036. It starts the jackpot game when
 * Room3500SpinManager raises its jackpot event, and schedules win-music fades from the coin-loop
 * length of the free-spin or play controller. It also swaps localized sprites and toast texts on
 * language change and steps the reel climax frames. The event subscription spans OnEnable to
 * OnDisable, and Awake caches both controllers and registers for language updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;


namespace ValbeTia.SlotMachine
{
    public class SlotRoom3500Mulan : SlotMachineP036, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set true by InitializeJackpot; within this class only Awake resets it.
        /// </summary>
        public bool inJackpotMode = false;


        [SerializeField]
        private SlotGameToast toast;
        private Room3500PlayController playController3500;
        private Room3500FreeSpinController freeController;
        /// <summary>
        /// Handle of the latest StopWinBgm coroutine, kept so CancelCoinBgm can stop the scheduled
        /// fade.
        /// </summary>
        Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;
        
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

		[SerializeField]
		private AudioClip[] reelClimaxSoundSet;
        
        void OnEnable()
        {
            Room3500SpinManager.OnTriggerJackpotEventRoom3500 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room3500SpinManager.OnTriggerJackpotEventRoom3500 -= InitializeJackpot;
        }

        /// <summary>
        /// A jackpot game needs both a type other than -1 and a positive amount; otherwise the
        /// callback runs at once, so type 2 with amount 0 goes straight to onFinishedAction.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType != -1 && jackpotWinAmount > 0)
            {
                inJackpotMode = true;
                // The panel is hidden and the music faded before the jackpot game is activated and
                // given the callback.
                SM_PlayControllerManager.Instance.ShowPanel(false);
                ((Room3500AudioManager)audioManager).PlayBGMFadeOut();
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            }
            else 
            {
                if (onFinishedAction != null)
                {
                    onFinishedAction.Invoke();
                }
            }
        }

        



        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // The win BGM is set to normal win music before both controllers are found by type;
            // FindObjectOfType yields null when none exists in the scene.
            WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
            playController3500 = GameObject.FindObjectOfType<Room3500PlayController>();
            freeController = GameObject.FindObjectOfType<Room3500FreeSpinController>();
            LanguageManager.Register(this);

        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin,0);
        }

        public override int Rows()
        {
            return 4;
        }

        #region ICustomSoundSetup Interface

        public float AllWinSfx()
        {
            float fr = 0;

            // Mode 1 or any auto spin (AutoSpinCount positive or -1) uses the free-spin
            // controller's loop time, but during a big win nothing is scheduled and 0 is returned.
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (!spinManager.inBigWin)
                {
                    coinLoopBgm = StartCoroutine(StopWinBgm(freeController.CoinLoopTime()));
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    fr = freeController.CoinLoopTime();
                }

            }
            else
            {
                // Otherwise the fade comes 0.6 s after the loop while the loop time alone is
                // returned, so a 2 s loop fades at 2.6 s and returns 2.
                coinLoopBgm = StartCoroutine(StopWinBgm(playController3500.CoinLoopTime() + 0.6f));
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                fr = playController3500.CoinLoopTime();
            }
            return fr;
        }

        public float FiveOfAKindSfx()
        {
            // Only a five-of-a-kind win plays this clip and returns its length; any other count
            // returns 0.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0;
        }

        /// <summary>
        /// Same timing as AllWinSfx, and each call overwrites coinLoopBgm with its new coroutine.
        /// </summary>
        public float GeneralWinSfx()
        {
            float fr = 0;

            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (!spinManager.inBigWin)
                {   
                    coinLoopBgm = StartCoroutine(StopWinBgm(freeController.CoinLoopTime())); 
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    fr = freeController.CoinLoopTime();
                }
                    
            }
            else
            {
                coinLoopBgm = StartCoroutine(StopWinBgm(playController3500.CoinLoopTime() + 0.6f)); 
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                fr = playController3500.CoinLoopTime();
            }
            return fr;
        }
        private IEnumerator StopWinBgm(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
          
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }
        public void StopSfx()
        {
        }
        public override void CancelCoinBgm()
        {
            // Stops the pending fade if one was started, then makes the same
            // BgmFadeInOutWith(false) call that StopWinBgm would have made, right away.
            if(coinLoopBgm != null)
            {
                StopCoroutine(coinLoopBgm);
            }
            
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        #endregion
        #region ILanguageManager Interface

        public void ChangeLanguage(LanguageData data)
        {
            foreach (SpriteRenderer _sprite in freespinObj) {
                // The locale code cast to int indexes freespinTxt, so that array needs a sprite at
                // every locale's numeric position.
                _sprite.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData( data.room3500NormToast,  data.room3500FreeToast,  data.room3500SpinningToast);
            
        }

        #endregion
        #region ICustomAudioV2 Interface

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        public void PlayCustomReelClimax(int reelIndex)
        {
            // Hides the previous reel's frame and shows this one, so reelIndex must be at least 1
            // and below the array length; index 3 hides frame 2 and shows frame 3.
            int i = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[i - 1].SetActive(false);
                reelClimaxFrame[i].SetActive(true);
            }
        }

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

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads from the audio manager's clip set, not from the reelClimaxSoundSet field.
            return audioManager.clip.reelClimaxSequences[index];
        }
        protected override void ReadyToPlay()
        {
            // Cleared before the base routine runs, so the base sees isLastLogin as false.
            isLastLogin = false;
            base.ReadyToPlay();
        }
        #endregion ICustomAudioV2 Interface
	}
}
