/*
 * Configures the room's machine: a 4-row by 6-column grid, 50 line paths, default line bets, the
 * jackpot name and the scene objects it requires. OnEnable and OnDisable tie InitializeJackpot to
 * the static jackpot event, which hands control to jackpotGame. It also switches locale-specific
 * free-spin sprites and toast text, drives the reel-climax frames, and builds one custom audio
 * helper on first use.
 */
using ValbeTia.Slot;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class SlotMachineP052 : SlotMachineCore, ValbeTia.SlotMachine.Extra.ICustomEffect, ValbeTia.SlotMachine.Sound.ISupportCustomAudioV2, ILanguageManager
	{
		public GameObject bigWinContent;
		public JackpotGameManager jackpotGame;
		public bool inJackpotMode;

		[SerializeField]
		private ValbeTia.SlotMachine.Component.SlotGameToast toast;
		
		private Coroutine coinLoopBgm;
		public SpriteRenderer[] freespinObj;
		public Sprite[] freespinTxt;

		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;
		[SerializeField]
		private AudioClip[] reelClimaxSoundSet;
		private ValbeTia.SlotMachine.Sound.ICustomAudioV2 customAudioV2;

		private void OnEnable()
		{
			// The handler is added on enable and removed in OnDisable, so a disabled machine does
			// not receive jackpot events and repeated enables do not stack handlers.
			ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
		}

		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
		{
			// A jackpot hides the play panel, fades the music and passes the finish callback to
			// jackpotGame; otherwise the callback runs right away.
			if (jackpotType != -1 && jackpotWinAmount > 0)
			{
				inJackpotMode = true;
				playController.ShowPanel(false);
				(audioManager as ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager).PlayBGMFadeOut();
				jackpotGame.gameObject.SetActive(true);
				jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
			}
			else
			{
				onFinishedAction.Invoke();
			}

		}

		protected override void Awake()
		{
			base.Awake();
			inJackpotMode = false;
			if (isWinBgm)
			{
				(audioManager as ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager).ChangeWinBgm(audioManager.clip.normalWinBgm);
			}
			// Registers the machine with LanguageManager as a language listener.
			LanguageManager.Register(this);
		}

		public override void ShowBigWin()
		{
			bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0L);
		}

		public override void CancelCoinBgm()
		{
			GetCustomAudioV2().StopSfx();
			(audioManager as ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager).WinBgmFadeInOut(false);
		}

		public void ChangeLanguage(LanguageData data)
		{
			SpriteRenderer[] array = freespinObj;
			for (int i = 0; i < array.Length; i++)
			{
				// Uses localeCode as an index, so freespinTxt needs one sprite per locale code.
				array[i].sprite = freespinTxt[(int)data.localeCode];
			}
			toast.UpdateLocaleData(data.room5100NormToast, data.room5100FreeToast, data.room5100SpinningToast);
		}

		public GameObject[] customReelClimax => this.reelClimaxFrame;

		/// <summary>
		/// Turns off the previous reel's frame and turns on this one, so a single frame moves along
		/// as the climax advances. reelIndex must be at least 1.
		/// </summary>
		public void PlayCustomReelClimax(int reelIndex)
		{
			int activeFlameIndex = reelIndex;
			if (reelClimaxFrame != null)
			{
					reelClimaxFrame[activeFlameIndex - 1].SetActive(false);
					reelClimaxFrame[activeFlameIndex].SetActive(true);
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
			// Reads from audioManager.clip.reelClimaxSequences by index.
			return audioManager.clip.reelClimaxSequences[index];
		}

		protected override void ReadyToPlay()
		{
			isLastLogin = false;
			base.ReadyToPlay();
		}

		public GameObject ToastMessageObject()
		{
			return toast.gameObject;
		}
		#region SLOT AUDIO
		public ValbeTia.SlotMachine.Sound.ICustomAudioV2 GetCustomAudioV2()
		{
			// Created on the first call and cached; the isWinBgm value at that moment decides the
			// helper type for the rest of the machine's life.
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

		#region VMSLOT

		/// <summary>
		/// Grid size: 4 rows and 6 columns; the line table and Room5100SpinManager's four-child
		/// overlays depend on it.
		/// </summary>
		public override int Rows() { return 4; }
		public override int Cols() { return 6; }

		public override int[] LineBetValues()
		{
			// A valid personalised bet limit replaces the 11 default line bets; the default array
			// is rebuilt on every call.
			if (personalizeBetLimit.IsValid())
			{
				return personalizeBetLimit.lineBets;
			}
			return new int[11]
			{
				1,
				2,
				4,
				10,
				20,
				40,
				100,
				200,
				400,
				1000,
				2000
			};
		}

		/// <summary>
		/// How much lines we have in this machine
		/// </summary>
		public override int TotalLines() { return 50; }
		/// <summary>
		/// Each line gives a row index (0 to 3) for each of the 6 columns. The empty new int[6] is
		/// all zeros, meaning row 0 everywhere. For example, {0,1,2,2,1,0} dips to row 2 and comes
		/// back up. There are 50 entries, matching TotalLines.
		/// </summary>
		public override int[][] LineDefinition()
		{
			return new int[50][]
			{
				new int[6]{ 1, 1, 1, 1, 1, 1 },
				new int[6]{ 2, 2, 2, 2, 2, 2 },
				new int[6],
				new int[6]{ 3, 3, 3, 3, 3, 3 },
				new int[6]{ 0, 1, 2, 2, 1,0 },
				new int[6]{ 3, 2, 1, 1, 2, 3 },
				new int[6]{ 1, 2, 3, 3, 2, 1 },
				new int[6]{ 2, 1, 0, 0, 1, 2 },
				new int[6] { 0, 1, 0, 0, 1, 0 },
				new int[6] { 3, 2, 3, 3, 2, 3 },
				new int[6] { 1, 0, 1, 1, 0, 1 },
				new int[6] { 2, 3, 2, 2, 3, 2 },
				new int[6] { 1, 2, 1, 1, 2, 1 },
				new int[6] { 2, 1, 2, 2, 1, 2 },
				new int[6] { 0, 0, 1, 1, 0, 0 },
				new int[6] { 3, 3, 2, 2, 3, 3 },
				new int[6] {  1, 1, 2, 2, 1, 1 },
				new int[6] {  2, 2, 1, 1, 2, 2 },

				new int[6] {  2, 2, 3, 3, 2, 2 },
				new int[6] {  1, 1, 0, 0, 1, 1 },

				new int[6] { 1, 2, 2, 2, 2, 1 },
				new int[6] { 2, 1, 1, 1, 1, 2 },
				new int[6] { 1, 0, 0, 0, 0, 1 },
				new int[6] { 2, 3, 3, 3, 3, 2 },
				new int[6] { 3, 2, 2, 2, 2, 3 },
				new int[6] { 0, 1, 1, 1, 1, 0 },
				new int[6] { 2, 0, 0, 0, 0, 2 },
				new int[6] { 1, 3, 3, 3, 3, 1 },
				new int[6] { 3, 1, 1, 1, 1, 3 },
				new int[6] { 0, 2, 2, 2, 2, 0 },
				new int[6] { 2, 2, 0, 0, 2, 2 },
				new int[6] { 1, 1, 3, 3, 1, 1 },
				new int[6] { 0, 0, 2, 2, 0, 0 },
				new int[6] { 3, 3, 1, 1, 3, 3 },

				new int[6] { 3, 3, 0, 0, 3, 3 },
				new int[6] { 0, 0, 3, 3, 0, 0 },

				new int[6] { 3, 2, 1, 0, 0, 0 },
				new int[6] { 0, 1, 2, 3, 3, 3 },
				new int[6] { 0, 0, 0, 1, 2, 3 },
				new int[6] { 3, 3, 3, 2, 1, 0 },
				new int[6] { 2, 1, 0, 0, 0, 0 },
				new int[6] { 1, 2, 3, 3, 3, 3 },
				new int[6] { 0, 0, 0, 0, 1, 2 },
				new int[6] { 3, 3, 3, 3, 2, 1 },
				new int[6] { 3, 2, 1, 1, 1, 1 },
				new int[6] { 0, 1, 2, 2, 2, 2 },
				new int[6] { 1, 1, 1, 1, 2, 3 },
				new int[6] { 2, 2, 2, 2, 1, 0 },
				new int[6] { 1, 3, 0, 0, 3, 1 },
				new int[6] { 2, 0, 3, 3, 0, 2 }
			};
		}
		public override string JackpotName() { return GameServerExtension.JackpotName(OneSGameServer.GameServer.P052); }
		/// <summary>
		/// Names of the scene objects this machine reports as required.
		/// </summary>
		protected override string[] GetSlotMachineRequiredObjects()
		{
			string[] requiredObjs = {
			"SettingContentV2",
			"JackpotManagerV5",
			"TopJackpotManagerV3",
			"TopBarV4",
			"TransparentMaskV2",
		};

			return requiredObjs;
		}
		#endregion
	}
}
