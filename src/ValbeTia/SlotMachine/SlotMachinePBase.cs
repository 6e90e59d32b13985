// Project class (was missing): the part the P-server room bases SlotMachineP048, P049, P053 and P061 share: jackpot game hook-up, big win, spin toast, reel climax frames.
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Keeps SlotMachineCore's reel layout and lines; opens the room's jackpot game when a spin
    /// wins a jackpot (ReelSpinManagerV3.OnTriggerJackpotEventV2), shows the big win and lights one
    /// climax frame per reel. The server bases add their jackpot pool name and toast texts.
    /// </summary>
    public class SlotMachinePBase : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        /// <summary>
        /// ShowBigWin only shows something when this object carries an ICustomBigWin component. If
        /// it is null, or has no such component, the big win shows nothing.
        /// </summary>
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set true when InitializeJackpot opens the jackpot game. The jackpot game's finish
        /// callback sets it back to false, and Awake resets it.
        /// </summary>
        public bool inJackpotMode;
        [SerializeField]
        protected SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        /// <summary>
        /// Created by GetCustomAudioV2 on its first call and kept afterwards. The value of isWinBgm
        /// at that first call decides which of the two audio types it is for the object's whole
        /// life.
        /// </summary>
        private ICustomAudioV2 customAudioV2;

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // The win BGM is changed to the normal win clip only when isWinBgm is set and the
            // audio manager really is a WinBgmGameAudioManager.
            if (isWinBgm && audioManager is WinBgmGameAudioManager)
            {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm);
            }

            // Paired with the Unregister in OnDestroy, so ChangeLanguage reaches this machine for
            // as long as it exists.
            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            // The event is static, so every enabled machine would answer it. Subscribing here and
            // unsubscribing in OnDisable limits this to enabled machines and keeps a disabled or
            // destroyed one off the list.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void OnDestroy()
        {
            LanguageManager.Unregister(this);
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // When there is no jackpot (type -1, or an amount of zero or less) or no jackpot game
            // is assigned, onFinishedAction is still called, so the flow waiting on it goes on.
            // For example, type 2 with amount 0 calls it at once.
            if (jackpotType == -1 || jackpotWinAmount <= 0 || jackpotGame == null)
            {
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }

                return;
            }

            // The play panel stays hidden and the BGM fades out while the jackpot game runs. The
            // lambda below shows the panel again and clears the flag.
            inJackpotMode = true;
            if (playController != null)
            {
                playController.ShowPanel(false);
            }

            if (audioManager is WinBgmGameAudioManager)
            {
                ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            }

            jackpotGame.gameObject.SetActive(true);
            // The event's onFinishedAction runs only from inside this completion lambda, so
            // whoever raised the event waits for the whole jackpot game.
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, () =>
            {
                inJackpotMode = false;
                if (playController != null)
                {
                    playController.ShowPanel(true);
                }

                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }
            });
        }

        public override void ShowBigWin()
        {
            if (bigWinContent != null && bigWinContent.GetComponent<ICustomBigWin>() != null)
            {
                // The spin's total win comes from spinManager.slotdata, and 0 is passed as the
                // second amount.
                bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0L);
            }
        }

        public override void CancelCoinBgm()
        {
            // Going through GetCustomAudioV2 creates the audio helper here if nothing has asked
            // for it yet.
            GetCustomAudioV2().StopSfx();
            if (audioManager is WinBgmGameAudioManager)
            {
                ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
            }
        }

        /// <summary>
        /// The toast shows the room's texts (normal, free spin, spinning) of the new language.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            // This class returns null, so the toast keeps its texts unless a subclass overrides
            // ToastTexts. An override must return at least three entries, read as index 0, 1 and
            // 2.
            string[] texts = ToastTexts(data);
            if (toast != null && texts != null)
            {
                toast.UpdateLocaleData(texts[0], texts[1], texts[2]);
            }
        }

        protected virtual string[] ToastTexts(LanguageData data)
        {
            return null;
        }

        public GameObject ToastMessageObject()
        {
            return toast != null ? toast.gameObject : null;
        }

        /// <summary>
        /// Lights the frame of the reel that is about to stop and puts out the one before.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            // A null array, or an index outside the array, is ignored.
            if (reelClimaxFrame == null || reelIndex < 0 || reelIndex >= reelClimaxFrame.Length)
            {
                return;
            }

            // Only the frame directly before is turned off, so frames are meant to be lit in reel
            // order. Reel 2 turns off frame 1 and lights frame 2. Calling 0 and then 2 would leave
            // frame 0 lit until ResetCustomReelClimax.
            if (reelIndex > 0)
            {
                reelClimaxFrame[reelIndex - 1].SetActive(false);
            }

            reelClimaxFrame[reelIndex].SetActive(true);
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame == null)
            {
                return;
            }

            for (int i = 0; i < reelClimaxFrame.Length; i++)
            {
                // Every element of reelClimaxFrame must be assigned, or this loop throws.
                reelClimaxFrame[i].SetActive(false);
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            AudioClip[] clips = audioManager.clip.reelClimaxSequences;
            if (clips == null || clips.Length == 0)
            {
                return null;
            }

            // The index is clamped to the list. With 3 clips, index 5 gives clips[2] and index -1
            // gives clips[0].
            return clips[Mathf.Clamp(index, 0, clips.Length - 1)];
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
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
            // Replaces the base list of object names with the five this machine family needs.
            return new string[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }
    }
}
