/*
 * Room controller that layers jackpot start-up, tiered win sounds, localized free-spin art and
 * toast text, and per-reel climax frames on top of its base machine. It listens to the spin
 * manager's static jackpot event while enabled, and it registers with LanguageManager in Awake so
 * that ChangeLanguage receives locale data. The sound methods return clip lengths in seconds so
 * that callers can wait for each sound to end.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Audio;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3300Unicorn : SlotMachineP034, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;

        public JackpotGameManager jackpotGame;
        public bool inJackpotMode;

        [SerializeField] SlotGameToast toast;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a disabled instance from receiving
        /// jackpot events.
        /// </summary>
        void OnEnable()
        {
            Room3300SpinManager.OnTriggerJackpotEventRoom3300 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room3300SpinManager.OnTriggerJackpotEventRoom3300 -= InitializeJackpot;
        }

        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // A type of -1 or an amount that is not positive means there is no jackpot: the
            // callback runs at once and no jackpot game is shown.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            // This class sets the flag true only here, and false only in Awake.
            inJackpotMode = true;

            SM_PlayControllerManager.Instance.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            // The finish callback is handed on to the jackpot game rather than called here.
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        /// <summary>
        /// The body is left empty, so calls to it do nothing in this room.
        /// </summary>
        public override void CancelCoinBgm() { }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // bigWinContent must carry a component that implements ICustomBigWin.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        public float AllWinSfx()
        {
            float Seconds = 0;
            // In mode 1 or during auto spin (a count above 0 or equal to -1), a random basic line
            // clip plays whatever the size of the win.
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }


            // Otherwise the tier follows the win against the bet: with a bet of 100, a win of 50
            // uses lineSfx, a win of 250 uses lineWin2Sfx, and a win of 400 or more uses
            // lineWin3Sfx.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                Seconds = clip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                Seconds = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                Seconds = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return Seconds;
        }

        public float FiveOfAKindSfx()
        {
            // The sound plays only for a five-of-a-kind win; otherwise the method returns 0, so
            // callers wait no time.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);

                return audioManager.clip.fiveOfAKind.length;
            }
            return 0;
        }

        public float GeneralWinSfx()
        {
            float Seconds = 0;
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // In a big win, only the length of the big win clip is returned, and nothing is
                // played here.
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }                
                else
                {
                    AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = clip;
                    audioManager.asWinLine.Play();
                    return clip.length;
                }
            }

            // Outside mode 1 and auto spin, the same tiers as in AllWinSfx apply once the big win
            // check has passed.
            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                Seconds = clip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                Seconds = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                Seconds = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();

            return Seconds;
        }

        public void StopSfx()
        {
        }
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in freespinObj)
            {
                // The locale code is cast to an index, so freespinTxt needs one sprite per locale,
                // in that order.
                item.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room3300NormToast, data.room3300FreeToast, data.room3300SpinningToast);
        }

        protected override void ReadyToPlay()
        {
            // isLastLogin is cleared before the base setup runs.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // The index selects an entry from the audio manager's reelClimaxSequences; by default
            // it takes the first one.
            return audioManager.clip.reelClimaxSequences[index];
        }

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        public void PlayCustomReelClimax(int reelIndex)
        {
            // Moving the climax to a reel hides the previous reel's frame and shows this one:
            // reelIndex 3 hides frame 2 and shows frame 3, so reelIndex must be at least 1.
            var triggerIndex = reelIndex - 1;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[triggerIndex].SetActive(false);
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
    }
}
