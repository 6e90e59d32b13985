/*
 * Sets up a 4-row, 40-line slot machine with its bet steps, line layout and the scene objects it
 * requires. It routes jackpot triggers from ReelSpinManagerV3 into a JackpotGameManager and fades
 * the background music when a jackpot starts. It subscribes to that event in OnEnable and
 * unsubscribes in OnDisable, which also clears the DragonBones factory. Language changes swap the
 * free-spin sprites and toast text, and the reel climax frames move from reel to reel.
 * SlotRoom4900RaLegend adds an opening door animation and keeps the play controls hidden until
 * five seconds after ReadyToPlay.
 */
using System;
using OneSGameServer;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using ValbeTia.Infras;
using ValbeTia.SlotMachine.Adapter;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.PayTable;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class SlotMachineP050 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
	{
		public GameObject bigWinContent;
		public JackpotGameManager jackpotGame;
		public bool inJackpotMode;

		[SerializeField] private SlotGameToast toast;

		private Coroutine coinLoopBgm;

		/// <summary>
		/// Each renderer gets the freespinTxt entry at the locale code's integer value, so the
		/// sprite array must follow LocaleCode's order.
		/// </summary>
		public SpriteRenderer[] freespinObj;
		public Sprite[] freespinTxt;

		[HeaderAttribute("Climax Event")]
		public GameObject[] reelClimaxFrame;
		[SerializeField] AudioClip[] reelClimaxSoundSet;

		private void OnEnable()
		{
			// This pairs with the removal in OnDisable, so a disabled machine stops getting
			// jackpot triggers and re-enabling it does not add a second handler.
			ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
			DragonBones.UnityFactory.factory.Clear();
		}

		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
		{
			// Check if jackpot type doesn't exists or jackpot amount is 0
			if ((jackpotType == -1) || (jackpotWinAmount <= 0))
			{
				onFinishedAction();
				return;
			}

			// Marks jackpot mode and fades out the BGM, which requires audioManager to be a
			// WinBgmGameAudioManager. It then hands the type, amount and callback to the jackpot
			// game and announces the switch from NORMAL to JACKPOT mode.
			inJackpotMode = true;
			((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
			jackpotGame.gameObject.SetActive(true);
			jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
			SlotMachineEvent.DoUpdateGameMode(
				SlotMachineCore.GameMode.NORMAL,
				SlotMachineCore.GameMode.JACKPOT
			);
		}

		public override int Rows()
		{
			// Four rows match the line definitions, whose row indices run from 0 to 3.
			return 4;
		}

		protected override void Awake()
		{
			base.Awake();

			inJackpotMode = false;
			// When win BGM is enabled, the normal win track is set as the win BGM at start.
			if (isWinBgm)
				((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm);

			LanguageManager.Register(this);
		}

		public override void ShowBigWin()
		{
			// bigWinContent must carry an ICustomBigWin component, which receives the total win.
			bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
		}

		public override void CancelCoinBgm()
		{
			GetCustomAudioV2().StopSfx();
			((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
		}

		public void ChangeLanguage(LanguageData data)
        {
			foreach(var freespin in freespinObj)
            {
				freespin.sprite = freespinTxt[(int)data.localeCode];
            }

			// The toast texts for the normal, free and spinning states come from the room4500
			// fields of the language data.
			toast.UpdateLocaleData(data.room4500NormToast, data.room4500FreeToast, data.room4500SpinningToast);
        }

		#region ReelClimaxEvent

		public GameObject[] customReelClimax => reelClimaxFrame;

		/// <summary>
		/// Hides the previous reel's frame and shows this reel's frame, so reelIndex must be at
		/// least 1. For example, reelIndex 2 hides frame 1 and shows frame 2.
		/// </summary>
		public void PlayCustomReelClimax(int reelIndex)
        {
			int reel = reelIndex;
			if (reelClimaxFrame != null)
			{
				reelClimaxFrame[reel - 1].SetActive(false);
				reelClimaxFrame[reel].SetActive(true);
			}
		}

		public void ResetCustomReelClimax()
		{
			if (reelClimaxFrame != null)
			{
				for (int i = 0; i < reelClimaxFrame.Length; ++i)
				{
					reelClimaxFrame[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Because of new, this hides the base member, so a call through a base-typed reference
		/// reaches the base version instead.
		/// </summary>
		public new AudioClip GetClimaxSoundSet(int index = 0)
		{
			return audioManager.clip.reelClimaxSequences[index];
		}

		#endregion

		#region Deactivate ToastMessage
		public GameObject ToastMessageObject()
		{
			return toast.gameObject;
		}
		#endregion

		#region ICustomAudio Implementation

		private ICustomAudioV2 customAudioV2;
		public ICustomAudioV2 GetCustomAudioV2()
		{
			// The audio object is created on the first call and cached, so the isWinBgm choice is
			// fixed at that point.
			if (customAudioV2 == null)
			{
                if (isWinBgm)
                {
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                }
                else
                {
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
                }
			}
			return customAudioV2;
		}

		#endregion

		protected override string[] GetSlotMachineRequiredObjects()
		{
			/**
			 * 1. Must be in following order:
			 * 		1st Object : SettingPanel
			 * 		2nd Object : JackpotDisplayManager
			 * 		3rd Object : TopJackpotDisplayManager
			 * 		4th Object : Top Bar
			 * 		5th Object : TransparentMaskJack
			 */
			string[] arr = new string[]{
				"SettingContentV2",
				"JackpotManagerV5",
				"TopJackpotManagerV3",
				"TopBarV4",
				"TransparentMaskV2"
			};
			return arr;
		}

		public override int[] LineBetValues()
		{
			// Eleven bet steps run from 1 to 2500.
			int[] arr = new int[]{
				1,
				2,
				5,
				10,
				25,
				50,
				100,
				250,
				500,
				1000,
				2500,
			};
			return arr;
		}

		/** <summary>
		 * Provides the Total Amount of Win Lines with Indexing starting 
		 * from 0 for Retrieving all Settings/Value
		 * </summary>
		 */
		public override int TotalLines()
		{
			// This matches the 40 rows returned by LineDefinition.
			return 40;
		}

		/** <summary>
		 * Provides the Line Definition Indexing for each Paytable
		 * (*Note: Must contain all Win Line Indexing, same as Total Amount of Win Lines
		 * or it will show you an Error
		 * </summary>
		 */
		public override int[][] LineDefinition()
		{
			int[][] arr = new int[][] 
			{
				new int[]{ 1, 1, 1, 1, 1 }, // Line 1
				new int[]{ 2, 2, 2, 2, 2 }, // Line 2
                new int[]{ 0, 0, 0, 0, 0 }, // Line 3
                new int[]{ 3, 3, 3, 3, 3 }, // Line 4
                new int[]{ 1, 2, 3, 2, 1 }, // Line 5
				new int[]{ 2, 1, 0, 1, 2 }, // Line 6
				new int[]{ 0, 0, 1, 2, 3 }, // Line 7
				new int[]{ 3, 3, 2, 1, 0 }, // Line 8
				new int[]{ 1, 0, 0, 0, 1 }, // Line 9
				new int[]{ 2, 3, 3, 3, 2 }, // Line 10
				new int[]{ 0, 1, 2, 3, 3 }, // Line 11
				new int[]{ 3, 2, 1, 0, 0 }, // Line 12
				new int[]{ 1, 0, 1, 2, 1 }, // Line 13
				new int[]{ 2, 3, 2, 1, 2 }, // Line 14
				new int[]{ 0, 1, 0, 1, 0 }, // Line 15
				new int[]{ 3, 2, 3, 2, 3 }, // Line 16
				new int[]{ 1, 2, 1, 0, 1 }, // Line 17
				new int[]{ 2, 1, 2, 3, 2 }, // Line 18
				new int[]{ 0, 1, 1, 1, 0 }, // Line 19
				new int[]{ 3, 2, 2, 2, 3 }, // Line 20
				new int[]{ 1, 1, 2, 3, 3 }, // Line 21
				new int[]{ 2, 2, 1, 0, 0 }, // Line 22
				new int[]{ 1, 1, 0, 1, 1 }, // Line 23
				new int[]{ 2, 2, 3, 2, 2 }, // Line 24
				new int[]{ 1, 2, 2, 2, 3 }, // Line 25
				new int[]{ 2, 1, 1, 1, 0 }, // Line 26
				new int[]{ 0, 0, 1, 0, 0 }, // Line 27
				new int[]{ 3, 3, 2, 3, 3 }, // Line 28
				new int[]{ 0, 1, 2, 2, 3 }, // Line 29
				new int[]{ 3, 2, 1, 1, 0 }, // Line 30
				new int[]{ 0, 0, 0, 1, 2 }, // Line 31
				new int[]{ 3, 3, 3, 2, 1 }, // Line 32
				new int[]{ 1, 0, 0, 1, 2 }, // Line 33
				new int[]{ 2, 3, 3, 2, 1 }, // Line 34
				new int[]{ 0, 1, 1, 2, 3 }, // Line 35
				new int[]{ 3, 2, 2, 1, 0 }, // Line 36
				new int[]{ 1, 0, 1, 2, 3 }, // Line 37
				new int[]{ 2, 3, 2, 1, 0 }, // Line 38
				new int[]{ 0, 1, 2, 3, 2 }, // Line 39
				new int[]{ 3, 2, 1, 0, 1 }, // Line 40
			};
			return arr;
		}

		public override string JackpotName()
		{
			return GameServer.P050.JackpotName();
		}
	}

	public class SlotRoom4900RaLegend : SlotMachineP050
	{
		public Animator doorAnim;

		[SerializeField] private PlayControllerManagerV5 playControl;

        protected override void Awake()
		{
			// The door starts in its idle state and the play controls are scaled to zero before
			// base.Awake runs.
			doorAnim.Play("StartGameIdle");
			playControl.gameObject.transform.localScale = Vector3.zero;
			base.Awake();
		}

        protected override void ReadyToPlay()
        {
            isLastLogin = false;
			(audioManager as Room4900AudioManager).PlayIntroSfx();
			doorAnim.Play("GameStartAnimation");
			// The controls return to full scale 5 seconds after the door animation starts, on a
			// delayed call tied to this object.
			LeanTween.delayedCall(gameObject, 5f, () =>{
				playControl.gameObject.transform.localScale = Vector3.one;
			});
			base.ReadyToPlay();
        }
    }
}
