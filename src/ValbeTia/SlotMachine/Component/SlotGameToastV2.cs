// Project class (was missing): the toast strip of the P-server rooms 3500-4000: idle, spinning and win toasts, with the win line's payout while lines play.
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// Follows the machine: reels spinning (IsSpingningNow), one win line or way win shown
    /// (IsWinLinePlay / IsWinSymbolPlay: the toast says what it pays), all wins shown
    /// (IsAllWinLinePlay). toastAttribute holds the toast objects of each mode.
    /// </summary>
    public class SlotGameToastV2 : SlotGameToast
    {
        public enum ToastMode
        {
            NORMAL,
            SPINNING,
            WINING,
            FREE_SPIN
        }

        /// <summary>
        /// The toast objects of each mode; only one is shown at a time.
        /// </summary>
        [Serializable]
        public class ToastAttribute
        {
            public GameObject normalToast;
            public GameObject spinningToast;
            public GameObject winToast;
            public GameObject freeSpinToast;

            /// <summary>
            /// Set skips null entries, so a mode with no object assigned simply hides the rest.
            /// </summary>
            public void DisableAllToast()
            {
                Set(normalToast, false);
                Set(spinningToast, false);
                Set(winToast, false);
                Set(freeSpinToast, false);
            }

            public void Show(ToastMode mode)
            {
                DisableAllToast();
                switch (mode)
                {
                    case ToastMode.SPINNING:
                        Set(spinningToast, true);
                        break;
                    case ToastMode.WINING:
                        Set(winToast, true);
                        break;
                    case ToastMode.FREE_SPIN:
                        Set(freeSpinToast, true);
                        break;
                    // NORMAL falls here, as would any value outside the enum.
                    default:
                        Set(normalToast, true);
                        break;
                }
            }

            private static void Set(GameObject target, bool active)
            {
                if (target != null)
                {
                    target.SetActive(active);
                }
            }
        }

        public ToastAttribute toastAttribute = new ToastAttribute();
        /// <summary>
        /// Last mode passed to ChangeMode, readable by subclasses.
        /// </summary>
        protected ToastMode toastMode = ToastMode.NORMAL;

        protected virtual void Start()
        {
            // An already set currentMachine is kept; otherwise the first SlotMachineCore found in
            // the scene is used.
            if (currentMachine == null)
            {
                currentMachine = FindObjectOfType<SlotMachineCore>();
            }

            ChangeMode(ToastMode.NORMAL);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Added after the base class's handlers and removed in OnDisable, so a disabled toast
            // stops reacting to the machine.
            SlotMachineEvent.OnReelStatusChange += IsSpingningNow;
            SlotMachineEvent.OnSingleWinLinePlay += IsWinLinePlay;
            SlotMachineEvent.OnWinSymbolPlay += IsWinSymbolPlay;
            SlotMachineEvent.OnAllWinLinePlay += IsAllWinLinePlay;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SlotMachineEvent.OnReelStatusChange -= IsSpingningNow;
            SlotMachineEvent.OnSingleWinLinePlay -= IsWinLinePlay;
            SlotMachineEvent.OnWinSymbolPlay -= IsWinSymbolPlay;
            SlotMachineEvent.OnAllWinLinePlay -= IsAllWinLinePlay;
        }

        protected void ChangeMode(ToastMode mode)
        {
            toastMode = mode;
            toastAttribute.Show(mode);
        }

        public virtual void IsSpingningNow(bool starting, int reelIndex)
        {
            // Only reel 0 starting switches mode, so one spin changes it once rather than once per
            // reel; stop events leave the mode as it is.
            if (starting && reelIndex == 0)
            {
                ChangeMode(ToastMode.SPINNING);
                ShowToast(spinningToast);
            }
        }

        public virtual void IsWinLinePlay(WinningLine line)
        {
            ChangeMode(ToastMode.WINING);
            // Line is zero-based, so the toast counts from 1: line index 2 with 3 symbols winning
            // 1500 shows "3 x 3 = 1,500".
            ShowToast(string.Format("{0} x {1} = {2:#,##0}", line.Line + 1, line.NumberOfSymbol, line.CoinWon));
        }

        public virtual void IsWinSymbolPlay(WinningSymbol winSymbol)
        {
            ChangeMode(ToastMode.WINING);
            // Way wins show the symbol, how many of a kind, and the coins won, in the same layout
            // as line wins.
            ShowToast(string.Format("{0} x {1} = {2:#,##0}", winSymbol.Symbol, winSymbol.TotalWinOfAKind, winSymbol.CoinWon));
        }

        public virtual void IsAllWinLinePlay()
        {
            // Only switches the toast objects; the text from the last single line or symbol stays.
            ChangeMode(ToastMode.WINING);
        }
    }
}
