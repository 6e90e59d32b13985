/*
 * Runs one game's spin cycle on top of ReelSpinManagerV2. Server spin JSON is first scanned for a
 * WinningScatter block and then handed to the base parser. PreparingReelStop waits for the reel
 * stop animation and then starts OnReelStopped, which starts ResultPresentation and keeps its
 * handle so GetSpinInfo can stop it when the next spin is requested. Presentation either runs a
 * timed jackpot sequence that ends by raising OnTriggerJackpotEventRoom1300, or shows wins,
 * scatter animations and big-win or coin-count effects. Each path ends with
 * OnFinishPlayWinLineAnimation: called directly, passed to PlayWinLineAnimation, or passed to the
 * jackpot event handler. The scatter fields filled during parsing are read during presentation and
 * cleared by ResetSpinStatus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class NamiSpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Symbol id, coin win and symbol count taken from the last entry of the server's
        /// WinningScatter array; all three are set back to 0 by ResetWinningScatter.
        /// </summary>
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;
        public GameObject alertBackground;

        /// <summary>
        /// Value returned by BigWinRatio for this machine.
        /// </summary>
        private int bigWinRatioTank = 10;

        /// <summary>
        /// Invoked 5.5 s into DoJackpotTriggerEvent; ResultPresentation only starts that sequence
        /// after checking that this event has a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1300;

        protected override void Start()
        {
            base.Start();
            // The alert overlay stays hidden until a jackpot sequence shows it, and that sequence
            // hides it again when it ends.
            alertBackground.SetActive(false);
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            SpecialEventChecking(spinType);

            // The jackpot branch needs a subscriber, a jackpotType other than -1 (the value
            // ResetSpinStatus writes) and a positive jackpot amount; if any of these fails, a spin
            // with coins won takes the normal win branch instead.
            if (OnTriggerJackpotEventRoom1300 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // The returned seconds (0 when there is no five-of-a-kind animation) are waited
                // out below before the big-win or coin-count effects start.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins();
                DimNotWinningIcon();
                float winlinePlayTime = 0;

                if (currentSlotMachine is Sound.ICustomAudio) ((Sound.ICustomAudio)currentSlotMachine).WinLineSfx(out winlinePlayTime);

                // Uses the count from the last parsed WinningScatter entry, so two or more
                // matching symbols trigger the icon animation.
                if (numberOfScatterSymbolsInLine >= 2)
                {
                    DoScatterTriggerEvent();
                }

                Debug.Log("numberOfScatterSymbolsInLine : " + numberOfScatterSymbolsInLine);
                CheckWildIconAvailability();

                yield return new WaitForSeconds(waitTime);

                // A big win takes priority over the five-of-a-kind check; otherwise a
                // five-of-a-kind win starts the coin loop with 1 s and any other win with 0 s.
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(1f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                // The delayed win-line replay only happens for a manual spin with no respins left
                // and no auto-spin; the spin button is brought back only in the base game when no
                // free spins are counted.
                if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == ModeType.BaseGame && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (slotdata.winLineCount != 0)
                    {
                        // Pauses 2 s before the win lines loop, and OnFinishPlayWinLineAnimation
                        // runs as the callback once that playback ends.
                        yield return new WaitForSeconds(2f);
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
                else
                {
                    // Auto-spins, respins and other spin types skip the win-line replay and finish
                    // at once.
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No jackpot and no coins won, so the presentation finishes at once.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// For every cell of every reel, an icon whose value starts with the digit "4" (for example
        /// 4, 41 or 401) is moved to z -1 in front of its neighbours, plays "4-Animate" and is
        /// reset to an opaque white tint. The scatter sound plays once for each such icon.
        /// </summary>
        void DoScatterTriggerEvent()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                    int rawIconValue = slotIcon.Icon;
                    bool isBonusIcon = rawIconValue.ToString().StartsWith("4");

                    if (isBonusIcon)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                                                       slotIcon.transform.localPosition.y,
                                                                       -1f);

                        slotIcon.GetSpriteAnimator().Play("4-Animate");
                        audioMixerManager.ScatterSymbolAnimationSfx(audioMixerManager.clip.freeSpinSlotSfx);
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    }
                }
            }
        }

        void CheckWildIconAvailability()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                    int iconValue = slotIcon.Icon;

                    if (slotIcon.isWinningSymbol && iconValue == 1)
                    {
                        if (slotIcon != null)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the highlight rule to each SlotIconManager, calling it on every cell of every
        /// reel (reel count × Rows()).
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                }
            }
        }

        /// <summary>
        /// Sets every icon's "frame" child back to z -0.05; each icon needs a child named "frame",
        /// or Find returns null and the access throws.
        /// </summary>
        void ResetSymbolFramePos()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                    slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x,
                                                                                           slotIcon.transform.Find("frame").transform.localPosition.y,
                                                                                           -0.05f);
                }
            }
        }

        protected override float InstantReelStopTime()
        {
            return 0f;
        }

        /// <summary>
        /// Tweens a value from 1 to 10 over 10 s and folds it into [0, 2); the alpha |v − 1| × 0.5
        /// then swings between 0 and 0.5. For example, 2.0 gives 0.5, 2.5 gives 0.25 and 3.0 gives
        /// 0. That makes 4.5 fade cycles over the 9-unit range.
        /// </summary>
        void AlertColorTween()
        {
            var renderer = alertBackground.GetComponent<SpriteRenderer>();

            LeanTween.value(alertBackground, 1.0f, 10f, 10f).setOnUpdate((float val) =>
            {
                var sqrVal = val;
                while (sqrVal >= 2f) sqrVal -= 2f;

                renderer.color = new Color(1f, 1f, 1f,
                                           Mathf.Abs(sqrVal - 1f) * 0.5f);
            });
        }             

        /// <summary>
        /// Timeline: at 1 s the alert pulses and matching icons pop to scale 1.2 over 0.5 s,
        /// animate, wait 2.5 s and shrink back over 0.5 s, so they are done by 4.5 s. At 5.5 s the
        /// jackpot event fires and the alert is hidden.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                AlertColorTween();
                alertBackground.SetActive(true);

                audioMixerManager.EnvironmentSfx(audioMixerManager.clip.enterJackpotSfx, false);

                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                        int rawIconValue = slotIcon.Icon;
                        // Icons whose value starts with the digit "5" are raised; every other icon
                        // is tinted half grey.
                        bool isScatterIcon = rawIconValue.ToString().StartsWith("5");

                        if (isScatterIcon)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                                                               slotIcon.transform.localPosition.y,
                                                                               -0.6f);


                            }

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                                     .setEase(LeanTweenType.easeOutElastic)
                                     .setOnComplete(() =>
                                     {
                                         // Unity's overloaded null check skips an icon that was
                                         // destroyed while the tween or delay was running.
                                         if (slotIcon != null)
                                         {
                                             slotIcon.GetSpriteAnimator().Play("5-Animate");
                                             audioMixerManager.JackpotSymbolAnimationSfx(audioMixerManager.clip.jackpotIconSfx);
                                         }

                                         LeanTween.delayedCall(2.5f, () =>
                                         {
                                             if (slotIcon != null)
                                             {
                                                 LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
                                             }
                                         });
                                     });
                        }
                        else
                        {
                            // Needs a "symbol" child carrying a tk2dSprite on every icon.
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, () =>
            {
                Debug.Log("in jackpot room 1300!!!!");

                // Hands OnFinishPlayWinLineAnimation to the handler so the listener decides when
                // the spin flow continues.
                OnTriggerJackpotEventRoom1300(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);

                alertBackground.SetActive(false);
            });
        }

        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            // The quick-spin wait comes first; the spin button is disabled only for Type.Spin.
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // Zero remaining free spins also disables the free-spin stop button.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            // The reel stop animation is awaited in full, but OnReelStopped is started without
            // waiting, so this coroutine ends right away.
            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override IEnumerator OnReelStopped(Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            // Only a non-jackpot manual base-game spin clears inSpinning here; in any other case
            // the loop below yields one frame at a time until inSpinning becomes false.
            if (jackpotType == -1 && currentMode == ModeType.BaseGame && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning) yield return true;

            DispatchUpdateDisplayEvent();
            // The handle is stored so GetSpinInfo can stop this presentation if a new spin starts
            // first.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
        {
            reelsLineManager.CancelWinLineCoroutine();
            // Stops the previous spin's win-line coroutine and presentation before new spin data
            // is requested, so the two cannot overlap.
            if (coResultPresentation != null) StopCoroutine(coResultPresentation);

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override void ResetDisplay()
        {
            // Waits 0.5 s before the base reset runs.
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        public override void ResetSpinStatus()
        {
            // Restores the "no jackpot" marker that ResultPresentation and OnReelStopped compare
            // against.
            jackpotType = -1;
            ResetSymbolFramePos();
            ResetWinningScatter();
            base.ResetSpinStatus();
        }

        void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Runs before base.ProcessServerSpinData, so winningLineList is cleared before the base
        /// parser handles the same JSON.
        /// </summary>
        void ProcessWinningScatterData(string rawJsonData)
        {
            var rawData = SimpleJSON.JSON.Parse(rawJsonData);
            var scatterData = rawData["WinningScatter"].AsArray;

            winningLineList.Clear();

            // Every entry adds its CoinsWin to coinsWin, but each one overwrites the three scatter
            // fields, so only the last entry's values remain.
            foreach (SimpleJSON.JSONNode scatterItem in scatterData)
            {
                scatterSymbol = scatterItem["Symbol"].AsInt;
                sCoinWin = scatterItem["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = scatterItem["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Only the reel at index 3 qualifies, and only with two or more jackpot icons; for
            // example, (totalJackpotIcon 3, reel 2) gives false and (2, 3) gives true, whatever
            // the bonus and free-spin counts are.
            if (totalJackpotIcon >= 2
                && currentReelIndex == 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int BigWinRatio()
        {
            return bigWinRatioTank;
        }
    }

}
