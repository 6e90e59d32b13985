/*
 * Turns slot-machine crucial events into tournament player actions. Awake finds the scene's
 * SlotMachineController and tries to read the big-win thresholds from whichever big-win
 * presentation component is present. OnCrucialEventTriggered grades a big win by the current win
 * ratio against those thresholds, or maps a free spin. It forwards the result to the tournament
 * interface only when a tournament is active. The login and spin-start callbacks keep a copy of
 * the current total bet.
 */
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentLeaderboardEventTrigger : MonoBehaviour
    {
        private SlotMachineController smc;
        private long lastTotalBet;
        private TournamentGameInterface tournamentInterface;

        /// <summary>
        /// These are the default thresholds, used when neither big-win component is found. The
        /// progressive panel path replaces only the mega value, so super and ultra keep these
        /// defaults in that case.
        /// </summary>
        private float megaWinRatio = 25;
        private float superWinRatio = 40000;
        private float ultraWinRatio = 60000;

        private void Awake()
        {
            smc = FindObjectOfType<SlotMachineController>();
            CaptureMegaWinRatio();
            tournamentInterface = smc.GetTournamentHandler.TournamentDataInterface;
        }

        public void Setup()
        {

        }

        public void OnReceiveLogin()
        {
            lastTotalBet = smc.SlotDataHandler.TotalBet;
        }

        public void OnReceiveSpinStarted()
        {
            if(smc.SlotDataHandler.TotalBet != lastTotalBet)
            {
                lastTotalBet = smc.SlotDataHandler.TotalBet;
            }
        }

        public void OnCrucialEventTriggered(object[] parameters)
        {
            // Zero is treated as nothing to report: event types other than BigWin and FreeSpin
            // leave it at zero, and nothing is sent.
            int actionCode = 0;
            // parameters[0] must hold a boxed CrucialEventType. An empty array throws
            // IndexOutOfRangeException, and a value of another type throws InvalidCastException.
            CrucialEventConditionChecker.CrucialEventType eventType = (CrucialEventConditionChecker.CrucialEventType)parameters[0];

            switch(eventType)
            {
                case CrucialEventConditionChecker.CrucialEventType.BigWin:

                    // Thresholds are tested from highest to lowest, and the first match wins. With
                    // the defaults 25/40000/60000, a ratio of 45000 fails ultra and passes super,
                    // giving ActionBigWinSuper; a ratio of 10 falls through to ActionBigWinMinor.
                    if(smc.SlotDataHandler.WinRatio >= ultraWinRatio)
                    {
                        actionCode = (int)WelroRio.TournamentPlayerActionType.ActionBigWinUltra;
                    }
                    else if (smc.SlotDataHandler.WinRatio >= superWinRatio)
                    {
                        actionCode = (int)WelroRio.TournamentPlayerActionType.ActionBigWinSuper;
                    }
                    else if (smc.SlotDataHandler.WinRatio >= megaWinRatio)
                    {
                        actionCode = (int)WelroRio.TournamentPlayerActionType.ActionBigWinMega;
                    }
                    else
                    {
                        actionCode = (int)WelroRio.TournamentPlayerActionType.ActionBigWinMinor;
                    }

                    break;
                case CrucialEventConditionChecker.CrucialEventType.FreeSpin:
                    actionCode = (int)WelroRio.TournamentPlayerActionType.ActionFreeSpin;
                    break;
            }

            if(actionCode != 0 && tournamentInterface.HasTournament())
            {
                
                tournamentInterface.SetPlayerAction((WelroRio.TournamentPlayerActionType)actionCode);
            }
        }

        private void CaptureMegaWinRatio()
        {
            // The progressive panel takes precedence. The dragon bone is searched for only when no
            // panel exists, and if neither exists the field defaults stay.
            var bigWinPanel = FindObjectOfType<ProgressiveBigWinPopOutPanel>();
            bool captured = false;

            if(bigWinPanel != null)
            {
                captured = true;

                megaWinRatio = bigWinPanel.GetWinTriggerRatio(BigWinType.MegaWin);
            }

            if(!captured)
            {
                var dragonBone = FindObjectOfType<ParallelBigWinDragonBone>();

                if(dragonBone != null)
                {
                    captured = true;

                    megaWinRatio = dragonBone.GetWinTriggerRatio(BigWinType.MegaWin);
                    superWinRatio = dragonBone.GetWinTriggerRatio(BigWinType.SuperWin);
                    ultraWinRatio = dragonBone.GetWinTriggerRatio(BigWinType.UltraWin);
                }

            }
        }
    }
}
