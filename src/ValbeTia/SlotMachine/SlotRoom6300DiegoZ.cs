/*
 * Room-specific slot machine that runs a timed opening once loading finishes and, while enabled,
 * hands jackpot wins to a jackpot game. It also supplies climax frames, localized free-spin art,
 * toast access and a cached custom audio object. ReadyToPlay is held back, since the override only
 * sets showOpening. FixedUpdate calls base.ReadyToPlay eight seconds into the opening, once the
 * tagged loading object is gone.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using DragonBones;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom6300DiegoZ : SlotMachineP064, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
	{
		public GameObject bigWinContent;
		public ValbeTia.SlotMachine.Game.JackpotGameManager jackpotGame;
		public GameObject[] openingObjs;
		public GameObject[] fogs;
		public GameObject openingEffect;
		public UnityArmatureComponent zorroOpening;

		private GameObject loadingTemp;
		/// <summary>
		/// Set when a jackpot game starts, and reset only in Awake.
		/// </summary>
		public bool inJackpotMode = false;
		[SerializeField]
		private SlotGameToast toast;

		private Coroutine coinLoopBgm;
		private Room6300AudioManager room6300Audio;
		private int delaytween1, delaytween2;
		private bool showOpening = false;
		//cutscene
		public SpriteRenderer[] freespinObj;
		public Sprite[] freespinTxt;

        #region ICustomEffect Implementation

        [Header ("Climax Event")]
        public GameObject[] reelClimaxFrame = null;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        #endregion

		#region MonoBehaviour Method

        void OnEnable()
        {
            // Subscribed on enable and removed in OnDisable, so jackpot events reach this room
            // only while it is enabled.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
    
            // Also clears the DragonBones factory data when the room is disabled.
            UnityFactory.factory.Clear();
        }

        /// <summary>
        /// With no jackpot (type -1, or an amount of 0 or less) the callback runs at once.
        /// Otherwise the panel hides, the music fades, and the jackpot game receives the callback
        /// to run when it finishes.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            inJackpotMode = true;

            SM_PlayControllerManager.Instance.ShowPanel(false);
            (audioManager as WinBgmGameAudioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

		protected override void Awake ()
		{
			base.Awake ();
			// Null when no object carries the tag, in which case the opening starts as soon as
			// ReadyToPlay sets showOpening.
			loadingTemp = GameObject.FindGameObjectWithTag ("CustomLoading");
			showOpening = false;
			ResetOpeningAsset ();
			inJackpotMode = false;
			if (isWinBgm)
			{
				(audioManager as WinBgmGameAudioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
			}
			LanguageManager.Register(this);
			room6300Audio = FindObjectOfType<Room6300AudioManager> ();
		}

		protected override void Start ()
		{
			// The panel stays hidden until the opening shows it at 8 seconds.
			playController.ShowPanel(false);
			base.Start ();
		}
			
		public override void ShowBigWin()
		{
			bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent (spinManager.slotdata.totalWin, 0);
		}
		#endregion

		public override void CancelCoinBgm ()
		{
			GetCustomAudioV2 ().StopSfx ();
			(audioManager as WinBgmGameAudioManager).WinBgmFadeInOut (false);
		}

		public void ChangeLanguage (LanguageData data)
		{
			foreach (SpriteRenderer obj in freespinObj)
			{
				// localeCode indexes freespinTxt, so the array needs one sprite per locale code.
				obj.sprite = freespinTxt[(int)data.localeCode];
			}
			toast.UpdateLocaleData (data.room4400NormToast, data.room4400FreeToast, data.room4400SpinningToast);
		}

        #region ICustomEffect Implementation

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Moves the lit frame forward by turning off the previous reel's frame and turning on this
        /// reel's. reelIndex must be at least 1.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int prevReelIndex = reelIndex - 1;
            
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[prevReelIndex].SetActive(false);
                reelClimaxFrame[reelIndex].SetActive(true);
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

        /// <summary>
        /// Reads the clip by index from the audio manager's clip set.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

		private void ResetOpeningAsset()
		{
			// Opening start state: objects sit at local (0, 4, 0) and slide to zero at 8 seconds,
			// while the fogs and the armature start hidden.
			for (int i=0;i < openingObjs.Length;i++)
			{
				openingObjs [i].transform.localPosition = new Vector3 (0, 4, 0);
			}
			for (int i=0;i < fogs.Length;i++)
			{
				fogs [i].SetActive (false);
			}
			zorroOpening.gameObject.SetActive (false);
		}

		/// <summary>
		/// Does not call base here, because base.ReadyToPlay runs later inside the opening
		/// sequence.
		/// </summary>
		protected override void ReadyToPlay ()
		{
			isLastLogin = false;
			showOpening = true;
		}

		public GameObject ToastMessageObject()
		{
			return toast.gameObject;
		}

		void FixedUpdate()
		{
			// Runs once, because showOpening is cleared first. Unity reports a destroyed loading
			// object as null, so the check passes once loading is removed. Timeline: at 2.7 s the
			// armature plays "paper_animation". At 8 s the objects slide in over 0.3 s, the fogs
			// appear, the panel shows, and base.ReadyToPlay and the intro voice run. At 9.5 s the
			// armature and the effect hide.
			if (loadingTemp == null && showOpening)
			{
				showOpening = false;
				openingEffect.SetActive (true);
				delaytween1 = LeanTween.delayedCall (base.gameObject, 2.7f, () => 
				{
					zorroOpening.gameObject.SetActive (true);
					zorroOpening.animation.GotoAndPlayByFrame("paper_animation",1,1);
				}).id;
				delaytween2 = LeanTween.delayedCall (base.gameObject,8,()=>{
					for (int i = 0; i < openingObjs.Length; i++)
					{
						LeanTween.moveLocal (openingObjs [i], Vector3.zero, 0.3f);
					}
					for (int i = 0; i < fogs.Length; i++)
					{
						fogs [i].SetActive (true);
					}
                    playController.ShowPanel(true);
					base.ReadyToPlay();
					room6300Audio.PlaySfxIntroVO();
				}).id;
				LeanTween.delayedCall (base.gameObject, 9.5f, () => 
				{
					zorroOpening.gameObject.SetActive (false);
					openingEffect.SetActive (false);
				});
			}
		}
		#region IS ISupportCustomAudioV2 implementation
		ICustomAudioV2 customAudioV2 = null;

		/// <summary>
		/// Built once on the first call, chosen by isWinBgm at that moment, and reused afterwards.
		/// </summary>
		public ICustomAudioV2 GetCustomAudioV2() 
		{
			if(customAudioV2 == null)
			{
				if(isWinBgm)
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
	}
}
