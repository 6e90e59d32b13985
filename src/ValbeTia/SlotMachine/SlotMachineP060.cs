/*
 * Slot machine with five reels and three row positions. It defines its bet values, nine paylines,
 * the resource objects it needs and its jackpot name. Between OnEnable and OnDisable it listens
 * for the ReelSpinManagerV3 jackpot event and starts the jackpot game. It registers with
 * LanguageManager in Awake to swap the free-spin sprites and toast text. The custom audio helper
 * is created lazily, with its type set by isWinBgm.
 */
using OneSDK;
using OneSDK.Slot;
using OneSGameServer;
using System;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP060 : SlotMachineCore,
        ICustomEffect,
        ISupportCustomAudioV2,
        ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        [SerializeField] private SlotGameToast toast;
        private Coroutine coinLoopBgm;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;
        private ICustomAudioV2 customAudioV2;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps one handler per enable cycle,
            // so repeated enables do not stack handlers.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // Type -1 or an amount of zero or less means there is no jackpot, so the continuation
            // runs at once.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            // Hides the play panel and fades out the background music (audioManager must be a
            // WinBgmGameAudioManager), then hands the continuation to the jackpot game.
            playController.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        protected override void Awake()
        {
            base.Awake();
            
            if (isWinBgm) 
                ((WinBgmGameAudioManager) audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm);

            LanguageManager.Register(this);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager) audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var text in freespinObj)
            {
                // The locale enum's integer value is the index, so freespinTxt must be ordered the
                // same way as LocaleCode.
                text.sprite =
                                freespinTxt[(int) data.localeCode];
            }

            toast.UpdateLocaleData(data.room5900NormToast, data.room5900FreeToast,
                data.room5900SpinningToast);
        }

        public GameObject[] customReelClimax => reelClimaxFrame;

        public void PlayCustomReelClimax(int reelIndex)
        {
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

        //this game has multiple climax clip, default to use the first climax clip at index 0
        public AudioClip GetClimaxSoundSet(int index = 0) => audioManager.clip.reelClimaxSequences[index];

        protected override void ReadyToPlay()
        {
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }
        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created on first use and cached; the value of isWinBgm at that moment fixes its type
            // for good.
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

        protected override string[] GetSlotMachineRequiredObjects()
        {
            var requiredResourcesObj = new[]
            {
                "SettingContentV2",
                "JackpotManagerV5",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
            return requiredResourcesObj;
        }

        /// <summary>
        /// The fallback list has 13 bets from 1 to 10000 and is used when the personalized limit is
        /// not valid.
        /// </summary>
        public override int[] LineBetValues()
        {
            if (personalizeBetLimit.IsValid())
            {
                return personalizeBetLimit.lineBets;
            }
            else
            {
                return new[] {1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000};
            }
        }

        public override int TotalLines()
        {
            // Must match the nine rows built in LineDefinition.
            return 9;
        }

        public override int[][] LineDefinition()
        {
            // Each line gives a row index (0, 1 or 2) for each of the five reels. For example,
            // lines[3] = {0, 1, 2, 1, 0} goes from row 0 down to row 2 and back.
            int v = 0;
            int x = 1;
            int y = 2;
            var lines = new int[9][];
            lines[0] = new[] {x, x, x, x, x};
            lines[1] = new[] {v, v, v, v, v};
            lines[2] = new[] {y, y, y, y, y};
            lines[3] = new[] {v, x, y, x, v};
            lines[4] = new[] {y, x, v, x, y};
            lines[5] = new[] {v, v, x, v, v};
            lines[6] = new[] {y, y, x, y, y};
            lines[7] = new[] {x, v, v, v, x};
            lines[8] = new[] {x, y, y, y, x};
            return lines;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(GameServer.P060);
        }
    }
}
