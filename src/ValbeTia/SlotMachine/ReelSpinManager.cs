/*
 * Drives the reels of a slot machine from start to stop. StartReelAnimation starts the spinning
 * sound and each column's animation, and SetIconSymbols queues the result symbols on every reel
 * row and shows the stop button. StopReelAnimation then stops the columns one by one with a wait
 * between them, counting bonus, free-spin and jackpot symbols as it goes; once enough have
 * appeared, the later reels get a climax effect and a longer wait. PrepareInstantStop instead
 * stops every column in quick succession. Both stopping paths raise OnFirstReelStopEvent at column
 * 0 and call the OnThisReelStop hook after each reel they stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    public class ReelSpinManager : SpinManager
    {
        /// <summary>
        /// Holds the source returned when the spinning sound starts, so the last reel stop can fade
        /// it out.
        /// </summary>
        protected AudioSource audioSourceSpinningSfx;

        /// <summary>
        /// Climax sound source used when AudioManager is not available; it is faded after the
        /// climax reel's wait.
        /// </summary>
        protected AudioSource audioSourceClimaxSfx;

        /// <summary>
        /// One entry per column, indexed by column number; it must have at least Cols() entries.
        /// </summary>
        public GameObject[] slotReelsObject;

        /// <summary>
        /// Default gap in seconds between reel stops, also used as a scale factor for sound fades
        /// and climax waits.
        /// </summary>
        protected const float REEL_WAIT_TIME = 0.3f;
        /// <summary>
        /// Symbol counts built up over the reels as StopReelAnimation stops them, reset at the
        /// start of each stop.
        /// </summary>
        protected int totalBonusIcon = 0;
        protected int totalFreeSpinIcon = 0;
        protected int totalJackpotIcon = 0;
        
        public delegate void FirstReelStop();
        /// <summary>
        /// Static event raised once column 0 has stopped, by either stopping path.
        /// </summary>
        public static event FirstReelStop OnFirstReelStopEvent;

        enum ReelClimaxType
        {
            Bonus = 0,
            FreeSpin = 1,
            None = 2
        }

        /// <summary>
        /// Cancels the icon-processing coroutine if it is running, silences SoundManager effects
        /// when AudioManager is not available, and disables the spin button before the instant stop
        /// starts.
        /// </summary>
        public override void PrepareInstantStop(Type spinType)
        {
            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            UnityEngine.Debug.Log("<color=orange>Trigger instant stop spinning</color>");
            if (!AudioManager.IsAvailable)
            {
                SoundManager.StopSFX();
            }

            SM_PlayControllerManager.DisableSpinButton();
            StartCoroutine(InstantStopReelsSpinAnimation(spinType));
        }

        /// <summary>
        /// Stops each column with the instant flag set, marking the last via LastCol, and waits
        /// InstantReelStopTime after every column, including the last; with the default 0.05
        /// seconds, five columns take about 0.25 seconds before OnReelStopped runs.
        /// </summary>
        private IEnumerator InstantStopReelsSpinAnimation(Type spinType)
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (var i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (i == 0)
                {
                    TriggerFirstReelStopEvent();
                }

                bool isLast = (i == currentSlotMachine.LastCol());
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLast, true);

                OnThisReelStop(slotReelsObject[i],i);

                yield return new WaitForSeconds(InstantReelStopTime());
            }

            StartCoroutine(OnReelStopped(spinType));
        }
        
        protected void TriggerFirstReelStopEvent()
        {
            if (OnFirstReelStopEvent != null)
            {
                OnFirstReelStopEvent();
            }
        }
        
        protected virtual float InstantReelStopTime()
        {
            return 0.05f;
        }

        /// <summary>
        /// SymbolsList is in row order: the outer loop runs over rows (ColIndex counts rows), and
        /// the index is row times reel count plus reel, so with 5 reels, row 1 on reel 2 reads
        /// entry 7. The list must hold Rows() times slotReelsObject.Length entries.
        /// </summary>
        public override void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false)
        {
            for (int ColIndex = 0; ColIndex < currentSlotMachine.Rows(); ColIndex++)
            {
                for (int ReelIndex = 0; ReelIndex < slotReelsObject.Length; ReelIndex++)
                {
                    int SlotIndex = (ColIndex * slotReelsObject.Length) + ReelIndex;
                    int ResultSymbol = SymbolsList[SlotIndex];

                    slotReelsObject[ReelIndex].GetComponent<ReelManager>().QueueIconOnRow(ColIndex, ResultSymbol);

                }
            }
            // In auto spin the stop button appears only when inSpinning is false; otherwise it is
            // always shown. Each branch stops sWatch to log the elapsed milliseconds.
            if (isAutoSpin)
            {
                if (!inSpinning)
                {
                    sWatch.Stop();
                    string message = string.Format("<color= orange>[{0}ms]  Enable auto spin Stop button </color>",
                        sWatch.ElapsedMilliseconds);
                    UnityEngine.Debug.Log(message);
                    ShowStopBtn();
                }
            }
            else
            {
                sWatch.Stop();
                string message = string.Format("<color=orange>[{0}ms]  Enable Stop button </color>",
                    sWatch.ElapsedMilliseconds);
                UnityEngine.Debug.Log(message);
                ShowStopBtn();
            }
            // The free-spin stop button is shown as well when free spins remain and a free-spin
            // controller exists.
            if (slotdata.FreeSpinRemains > 0 && SM_FreeSpinControllerManager.Instance != null)
            {
                sWatch.Stop();
                string message = string.Format("<color=orange>[{0}ms]  Enable Free spin Stop button </color>",
                    sWatch.ElapsedMilliseconds);
                UnityEngine.Debug.Log(message);
                ShowFreeSpinStopBtn();
            }
            // Clears the stopwatch so the next spin's timing starts from zero.
            sWatch.Reset();
        }

        protected virtual void ShowStopBtn()
        {
            SM_PlayControllerManager.ShowStopButton();
        }

        protected virtual void ShowFreeSpinStopBtn()
        {
            SM_FreeSpinControllerManager.Instance.EnableStopSpinBtn();
        }

        /// <summary>
        /// Free-spin mode uses its own spinning sound; the returned source is kept for the fade-out
        /// on the last reel stop.
        /// </summary>
        public override void StartReelAnimation(Type spinType)
        {
            if (spinType == Type.FreeSpin)
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();
            }
            else
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();
            }

            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.HideAllPopUp();
            }

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                SlotMachineEvent.DoUpdateReelStatus(true, i);
                // Each column is marked as spinning and plays the animation named "reel1", "reel2"
                // and so on.
                slotReelsObject[i].GetComponent<ReelManager>().StartReelAnimation("reel" + (1 + i));            
            }
        }

        protected override void StartReelWild301Animation()
        {
            // Works on exactly the first five reels, so slotReelsObject needs at least five
            // entries.
            for (int i = 0; i < 5; i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().ShowBananaServerFreeSpinWild();
            }
        }

        /// <summary>
        /// Empty hook called after each reel stops, for subclasses to react per reel.
        /// </summary>
        protected virtual void OnThisReelStop(GameObject slotReelObject, int index)
        {
           
        }

        protected virtual float ReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }

        /// <summary>
        /// Stops the columns in order. canDoClimaxEffect is worked out after each column except the
        /// last and applies to the next column, so a climax depends only on symbols on reels
        /// already stopped. Quick spin subtracts DeductQuickSpinReelWaitTime from the wait: by
        /// default 0.3 - 0.3, so the reels stop with no gap unless a climax adds time.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            
            var climaxStageIndex = 0;

            var canDoClimaxEffect = false;
            for (var i = 0; i < currentSlotMachine.Cols(); i++)
            {
                //check each reel, if it is locked, then directly leave the current reel
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                {
                    // A locked last reel still clears inSpinning here, because the stop call below
                    // is skipped for locked reels.
                    if (i == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    var reelWaitTime = ReelWaitTime();
                    
                    if (isQuickSpin)
                    {
                        reelWaitTime -= DeductQuickSpinReelWaitTime();
                    }
                    
                    // Adds this reel's symbols to the running counts before it stops; they feed
                    // the climax decision made after this reel.
                    SumSymbolsInThisReel(slotReelsObject[i],ref totalBonusIcon, ref totalFreeSpinIcon,ref totalJackpotIcon);

                    Debug.Log("<color>Climax!:</color> can DoClimax:"+canDoClimaxEffect+" isSlotMachine implements ICustomEffect?: "+(currentSlotMachine is ICustomEffect?"true":"false"));
                    if (currentSlotMachine is ICustomEffect && canDoClimaxEffect)
                    {
                        // The climax adds its returned delay to this reel's wait.
                        reelWaitTime += PlayReelClimaxEffect(climaxStageIndex, i);
                        
                        if (audioMixerManager != null)
                        {
                            // Cycles through the climax sound stages: with three sequences the
                            // stage goes 0, 1, 2, 0.
                            climaxStageIndex = (++climaxStageIndex) % (audioMixerManager.clip.reelClimaxSequences.Length);
                        }
                        else
                        {
                            climaxStageIndex = (++climaxStageIndex) % SoundBox.Instance.reelClimaxSequences.Length;
                        }
                    }

                    yield return new WaitForSeconds(reelWaitTime);

                    // After the wait, a climax sound that played for this reel is faded out over
                    // 0.2 seconds, or stopped through GameAudioManager.
                    if (!AudioManager.IsAvailable && canDoClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    else if (AudioManager.IsAvailable && canDoClimaxEffect)
                    {
                        var gameAudioManager = FindObjectOfType<GameAudioManager>();
                        gameAudioManager.StopAudioSourceSFX();
                    }

                    bool playStopReelSfx = false;
                    if (i == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            // Fades the spinning sound over its clip length times 0.3: a 4-second
                            // clip fades over 1.2 seconds, or over 0.1 seconds in quick spin.
                            var targetTime = audioSourceSpinningSfx.clip.length * REEL_WAIT_TIME;
                            if (isQuickSpin)
                            {
                                targetTime = 0.1f;
                            }

                            SoundManager.CrossOut(targetTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }

                        playStopReelSfx = true;
                    }

                    // The last-column flag goes to the isLast parameter, and the stop sound flag
                    // is always true.
                    StopReelSpinning(i, playStopReelSfx, true); 

                    OnThisReelStop(slotReelsObject[i],i);
                }
                
                FireFirstReelStopEvent(i);
                
                // No climax decision is needed after the last column, since no reel follows it.
                if (i != currentSlotMachine.LastCol())
                {
                    canDoClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon,
                        totalJackpotIcon, i);
                    Debug.Log("canDoReelClimaxEffect: "+canDoClimaxEffect);
                }
            }

            // Once all columns have stopped, the settings and help buttons return and any custom
            // climax state is reset.
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            
        }

        /// <summary>
        /// Raises the first-reel event only for column 0; it is called for every column, locked or
        /// not.
        /// </summary>
        protected void FireFirstReelStopEvent(int reelIndex)
        {
            if (reelIndex == 0)
            {
                if (OnFirstReelStopEvent != null)
                {
                    OnFirstReelStopEvent();
                }
            }
        }
        
        /// <summary>
        /// By default equals the full reel wait, so quick spin removes the gap between stops.
        /// </summary>
        protected virtual float DeductQuickSpinReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }
        
        protected virtual void StopReelSpinning(int reelIndex, bool isLast, bool playStopReelSfx)
        {
            slotReelsObject[reelIndex].GetComponent<ReelManager>().StopSpinningReel(reelIndex, false, isLast, playStopReelSfx);
        }

        /// <summary>
        /// By default a climax starts when the game is not entering free-spin mode, at least two
        /// bonus or two free-spin symbols have appeared so far, and the machine's lastReelClimax
        /// option is off.
        /// </summary>
        protected virtual bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int reelIndex)
        {
            if (!enterFreeSpinMode)
            {
                if (totalBonusIcon >= 2 || totalFreeSpinIcon >= 2)
                {
                    if (!currentSlotMachine.customOption.lastReelClimax)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the extra wait for a climax reel: 80 percent of the time returned by
        /// GameAudioManager.PlayClimaxSfx when AudioManager is available, otherwise the value from
        /// DefineReelWaitTime. It returns 0 when the machine has no custom effect.
        /// </summary>
        protected virtual float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float delayTime = 0;
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);
                AudioClip clip = ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);
                if (AudioManager.IsAvailable)
                {
                    var gameAudioManager = FindObjectOfType<GameAudioManager>();
                    delayTime = gameAudioManager.PlayClimaxSfx(clip) * 0.8f;
                }
                else
                {
                    audioSourceClimaxSfx = clip.PlaySfx();
                    delayTime = DefineReelWaitTime(delayTime, clip);
                }
            }
            return delayTime;
        }

        /// <summary>
        /// For a 2-second clip the default gives 2 * 0.3 - 0.3 = 0.3 seconds, and the two listed
        /// rooms give 2 - 0.3 = 1.7 seconds. In the default case a clip shorter than 1 second gives
        /// a negative value, which shortens the reel's wait. The waitTime argument is not read.
        /// </summary>
        protected virtual float DefineReelWaitTime(float waitTime, AudioClip clip)
        {
            if (currentSlotMachine is SlotRoom204Muse || currentSlotMachine is SlotMachineEgghead )
            {
                return (clip.length * 1f) - REEL_WAIT_TIME;
            }
            return (clip.length * REEL_WAIT_TIME) - REEL_WAIT_TIME;
        }

        /// <summary>
        /// Counts queued result ids on every row of this reel: id 2 adds to the free-spin count, 3
        /// to the bonus count and 5 to the jackpot count; other ids are ignored.
        /// </summary>
        protected virtual void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount,ref int jackpotIcon)
        {
            for (var j = 0; j < currentSlotMachine.Rows(); j++)
            {
                var queuedIconResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                switch (queuedIconResult)
                {
                    case 2: 
                        freespinIconCount++;
                        break;
                    case 5: 
                        jackpotIcon++;
                        break;
                    case 3: 
                        bonusIconCount++;
                        break;
                }
            }
        }
    }
}
