/*
 * Adds this room's behaviour on top of the shared slot machine. It starts the jackpot game when
 * the room's spin manager raises a jackpot event, and picks display animations for mystery values.
 * It drives win audio by fading the win BGM and scheduling its restore after the relevant
 * controller's coin loop. It also updates the toast's localized text on language change and
 * toggles per-reel climax frames. The controllers are looked up in Awake, so the win-audio methods
 * depend on Awake having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3400MoonBear : SlotMachineP035, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        #region for big win OLD
        /// <summary>
        /// ShowBigWin passes the slot data's total win to the ICustomBigWin component on this
        /// object.
        /// </summary>
        public GameObject bigWinContent;
		#endregion

		public ValbeTia.SlotMachine.Game.JackpotGameManagerV2 jackpotGame;
		/// <summary>
		/// Set when a jackpot with a positive amount starts; Awake clears it.
		/// </summary>
		public bool inJackpotMode = false;
		
		#region VARIABLES
		private Room3400PlayController playController3400;
		private Room3400FreeSpinController freeController3400;
		/// <summary>
		/// Handle of the pending BGM-restore coroutine, kept so CancelCoinBgm can stop it.
		/// </summary>
		private Coroutine coinLoopBgm;
		[SerializeField]
		private ValbeTia.SlotMachine.Component.SlotGameToast toast;
		#endregion

		#region OVERRIDE METHODS
		private void OnEnable()
		{
			// Subscribed on each enable and removed in OnDisable, so each enabled period has one
			// handler.
			Room3400SpinManager.OnTriggerJackpotEventRoom3400 += InitializeJackpot;
		}

		protected override void OnDisable()
		{
			Room3400SpinManager.OnTriggerJackpotEventRoom3400 -= InitializeJackpot;
		}

		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
		{
			// No jackpot (type -1) or a non-positive amount skips the jackpot game and calls the
			// finish callback at once.
			if( jackpotType == -1 || jackpotWinAmount <= 0 )
			{
				// finished straight away
				onFinishedAction();
				return;
			}
			// declare in jackpot
			inJackpotMode = true;
			// Order: hide the play panel, activate the jackpot game before initializing it, then
			// fade out the room BGM.
			playController.ShowPanel(false);

			jackpotGame.gameObject.SetActive(true);
			// initialize
			jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
			// fade out default bgm
			(audioManager as Sound.Room3400AudioManager).PlayBGMFadeOut();
		}

        public void OnMysterySetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            // this will set a random theme
            spriteAnimator.StopAndResetFrame();

			// Matching is on the decimal text. 800 or 8005 play "800"; 801 or 8013 play a random
			// code from the list; anything else plays its own number.
			if( value.ToString().StartsWith("800") )
				spriteAnimator.Play("800");
			else if( value.ToString().StartsWith("801") ) {
				int[] randomSymbol = new int[]{101,102,103,104,105,106, 201,202,203,204};
				// Range with int arguments excludes the maximum, so it yields an index from 0 to 9
				// and each of the ten codes can be picked.
				int rand = UnityEngine.Random.Range(0, randomSymbol.Length );
				spriteAnimator.Play(randomSymbol[rand].ToString());
			}
			else
				spriteAnimator.Play(value.ToString());
        }
		#endregion

		#region UNITY'S METHODS
		// Use this for initialization
		protected override void Awake()
		{
			base.Awake();
			// Set win BGM in GameAudioManager
			ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm,true) ;

			// find reference
			playController3400 = GameObject.FindObjectOfType<Room3400PlayController>();
			// get the free spin controller
			freeController3400 = (Room3400FreeSpinController)freeSpinPlayController;
			// initially true
			inJackpotMode = false;
			// register to language manager
			LanguageManager.Register(this);
		}
		#endregion

		#region BIG WIN
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }
        #endregion

        #region AUDIO SFX
        public float AllWinSfx()
		{
			// Stays 0 when a big win is in progress during free spins or auto spin, so the caller
			// gets no coin time then.
			float coinSfxTime = 0;

			// free spin mode or auto spin
			if( spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1 )
			{
				// if big win, leave it
				if( !spinManager.inBigWin )
				{
                    // leave it we don't get it anymore
                    coinLoopBgm = StartCoroutine(StopWinBgm(freeController3400.CoinLoopTime()));
					// Called with true now and with false by StopWinBgm after the wait, which
					// brackets the coin loop.
					WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
					// play
					coinSfxTime = freeController3400.CoinLoopTime();
				}
			}
			// main game
			else 
			{
                // In the main game the restore waits 0.6s longer than the coin loop (a 2s loop
                // restores at 2.6s), but the returned time is the loop alone.
                float delay = 0.6f;
                coinLoopBgm = StartCoroutine(StopWinBgm(playController3400.CoinLoopTime() + delay));
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
				// play
				coinSfxTime = playController3400.CoinLoopTime();
			}

			return coinSfxTime;
		}

        public float FiveOfAKindSfx()
        {
			// that means we got full screen 
			if (spinManager.slotdata.totalWinOfAKind == 5) {
				// Only a five-of-a-kind win plays this clip; returning its length lets the caller
				// wait for it, and 0 is returned otherwise.
				audioManager.PlaySfx( audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
				return audioManager.clip.fiveOfAKind.length;
			}
            return 0;
        }

        /// <summary>
        /// Same branching and timing as AllWinSfx: free spin or auto spin uses the free-spin
        /// controller's loop time, and the main game uses the play controller's loop time plus
        /// 0.6s.
        /// </summary>
        public float GeneralWinSfx()
        {
            float coinSfxTime = 0;

            // free spin mode or auto spin
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // if big win, leave it
                if (!spinManager.inBigWin)
                {
                    // leave it we don't get it anymore
                    coinLoopBgm = StartCoroutine(StopWinBgm(freeController3400.CoinLoopTime()));
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    // play
                    coinSfxTime = freeController3400.CoinLoopTime();
                }
            }
            // main game
            else
            {
                float delay = 0.6f;
                coinLoopBgm = StartCoroutine(StopWinBgm(playController3400.CoinLoopTime() + delay));
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                // play
                coinSfxTime = playController3400.CoinLoopTime();
            }

            return coinSfxTime;
        }

        public void StopSfx()
        {
            //optional

        }

        private IEnumerator StopWinBgm(float waitTime)
        {
            // wait until the coin loop is over
            yield return new WaitForSeconds(waitTime);
            // restore the bgm
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        public override void CancelCoinBgm()
        {
            // Stops the pending restore coroutine, then restores the BGM right away, so the
            // restore does not run again later.
            if (coinLoopBgm != null)
            {
                StopCoroutine(coinLoopBgm);
            }
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

		#endregion

		#region LANGUAGE MANAGER
		public void ChangeLanguage(LanguageData data)
		{
			// update toast data of our box
			toast.UpdateLocaleData(data.room3400NormToast, data.room3400FreeToast, data.room3400SpinningToast);
		}
        #endregion


        #region CUSTOM REELCLIMAX

        // define
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// Read-only property that returns the reelClimaxFrame array itself.
        /// </summary>
        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = reelIndex;

            // Special Effect exist?
            if (reelClimaxFrame != null)
            {
                // Moves the climax highlight from the previous reel to reelIndex, so only the
                // newest climax frame stays lit.
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Turns off every frame, clearing all climax highlights.
                int lenFrame = reelClimaxFrame.Length;
                for (int j = 0; j < lenFrame; j++)
                {
                    reelClimaxFrame[j].SetActive(false);
                }
            }
        }

		public AudioClip GetClimaxSoundSet(int index = 0)
		{
			// Selects from the audio manager's reel-climax clip set; the index defaults to 0.
			return audioManager.clip.reelClimaxSequences[index];
		}
        #endregion
    }
}
