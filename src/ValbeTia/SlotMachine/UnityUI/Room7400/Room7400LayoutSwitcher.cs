/*
 * Reacts to layout changes between Normal and FreeSpin. When entering FreeSpin it picks free game
 * or super bonus from the "FSCollected" value, shows the matching FreeSpinMode entry (index 0 is
 * free game, 1 is super bonus), hands that entry's reel controllers to the ReelFlowHandler, and
 * sets the bet identifier used on entry. When returning to Normal it restores the base reel
 * controller, copies symbols from the last free-spin reel data onto the base reels, and rebuilds
 * the base wild frames from that data's hit status. currentGameType is the mode shared with the
 * wild presenters through GetCurrentType. Stale wild frames are cleared for whichever side is
 * being left.
 */
using System;

using UnityEngine;

using ValbeTia.SlotMachine.MathInfo;
using ValbeTia.SlotMachine.UnityUI.Reel;


namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public class Room7400LayoutSwitcher : MonoBehaviour
    {
        [SerializeField] private SlotMachineController smc;
        [SerializeField] private ReelFlowHandler reelFlowHandler;
        [SerializeField] private Room7400IndicatorChanger indicator;

        [Header("Base Spin")]
        [SerializeField] private ReelController baseSpinReelController;
        [SerializeField] private BigSymbolReelResultPresenter basespin_bigSymPresenter;
        [SerializeField] private Room7400WildPresenter baseSpin_WildPresentor;

        [Header("Free Spin")]
        [SerializeField] private FreeSpinMode[] freeSpinMode;
        /// <summary>
        /// Holds the mode from the previous handled switch. OnLayoutSwitched reads it before
        /// overwriting it, so the previous mode decides whether FSCollected is read and which reel
        /// data is copied back.
        /// </summary>
        private GameModeType currentGameType;

        /// <summary>
        /// The first OnLayoutSwitched call only flips this to false and returns. Every later call
        /// is handled.
        /// </summary>
        private bool skipFirst = true;

        public void OnLayoutSwitched(object[] parameters)
        {
            if (skipFirst)
            {
                skipFirst = !skipFirst;
                return;
            }

            SlotMachineController.MainLayoutHandler.Layout currentLayout = (SlotMachineController.MainLayoutHandler.Layout)parameters[0];
            RemoveFrameObjectsAndLists(currentLayout);

            int fsCount = 0;
            // FSCollected is read only when the previous mode is normal. Otherwise fsCount stays
            // 0, so such a switch into FreeSpin lands in freeGame.
            if(currentGameType == GameModeType.normal)
            {
                fsCount = int.Parse(smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData["FSCollected"]);
            }

            #region Freespin Layout
            switch (currentLayout)
            {
                case SlotMachineController.MainLayoutHandler.Layout.FreeSpin:

                    // For example, "FSCollected" at "5" selects superBonus, and "3" selects
                    // freeGame.
                    if (fsCount >= 5)
                    {
                        currentGameType = GameModeType.superBonus;
                    }
                    else
                    {
                            currentGameType = GameModeType.freeGame;                      
                    }

                    switch (currentGameType)
                    {
                        case GameModeType.superBonus:

                            freeSpinMode[0].ActiveGameObjects(false);
                            freeSpinMode[1].ActiveGameObjects(true);

                            reelFlowHandler.ReplaceReelControllers(freeSpinMode[1].reelController);

                            // Super bonus enters on the average bet, while free game enters on the
                            // total bet.
                            smc.DefaultSpec.FreeSpinData.SetEnterBetIdentifier(DefaultSpec.FreeSpin.EnterBetIdentifier.AverageBet);
                            break;

                        case GameModeType.freeGame:

                            freeSpinMode[0].ActiveGameObjects(true);
                            freeSpinMode[1].ActiveGameObjects(false);

                            reelFlowHandler.ReplaceReelControllers(freeSpinMode[0].reelController);
                            smc.DefaultSpec.FreeSpinData.SetEnterBetIdentifier(DefaultSpec.FreeSpin.EnterBetIdentifier.TotalBet);
                            break;
                    }

                    reelFlowHandler.RefreshSetupForegroundSymbols(true);

                    break;
                #endregion


                #region BaseSpin Layout
                case SlotMachineController.MainLayoutHandler.Layout.Normal:
                    // The clover reset happens before currentGameType becomes normal, because the
                    // check needs the mode being left.
                    if(currentGameType == GameModeType.superBonus)
                    {
                        indicator.ResetCloverCounterObject();
                    }

                    reelFlowHandler.ReplaceReelControllers(new ReelController[] { baseSpinReelController });
                    reelFlowHandler.RefreshSetupForegroundSymbols(true);
                    // This must run before currentGameType is set to normal, because it uses the
                    // mode to pick the reel data to copy.
                    ChangeSymbolFromFreespinToBaseSpin();

                    currentGameType = GameModeType.normal;
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Only valid while currentGameType is freeGame or superBonus, which read reel data (2, 0)
        /// and (4, 0) respectively. In normal mode both arrays stay null. The copied hit status is
        /// passed to the base wild presenter so it can recreate its stick frames.
        /// </summary>
        public void ChangeSymbolFromFreespinToBaseSpin()
        {
            int[][] symbolIds = null;
            int[][] hitStatus = null;

            if(currentGameType == GameModeType.superBonus)
            {
                symbolIds = reelFlowHandler.ReelResult.GetReelData(4, 0).symbolIds;
                hitStatus = reelFlowHandler.ReelResult.GetReelData(4, 0).hitStatus;
            }
            else if (currentGameType == GameModeType.freeGame)
            {
                symbolIds = reelFlowHandler.ReelResult.GetReelData(2, 0).symbolIds;
                hitStatus = reelFlowHandler.ReelResult.GetReelData(2, 0).hitStatus;
            }


            for (int i = 0; i < symbolIds.Length; i++)
            {
                // The inner bound is symbolIds.Length - 1. With 5 reels, for example, positions 0
                // to 3 of each reel are copied.
                for (int j = 0; j < symbolIds.Length-1; j++)
                {
                    int symId = symbolIds[i][j];
                    baseSpinReelController.ReplaceForegroundSymbol(symId, i, j);
                }
            }

            basespin_bigSymPresenter.Refresh();
            // PreSetupFrame returns early unless onSetup is true, so the flag is raised first.
            UpdateBaseSpinOnSetupFlag(true);      
            baseSpin_WildPresentor.PreSetupFrame(hitStatus);
        }

        /// <summary>
        /// Entering Normal clears the frames of every presenter in both free-spin modes. Entering
        /// FreeSpin clears only the base presenter's frames.
        /// </summary>
        private void RemoveFrameObjectsAndLists(SlotMachineController.MainLayoutHandler.Layout currentLayout)
        {
            switch (currentLayout)
            {
                case SlotMachineController.MainLayoutHandler.Layout.Normal:
                    RemoveFrameObjectsAndLists_FreeSpin(0);
                    RemoveFrameObjectsAndLists_FreeSpin(1);
                    break;

                case SlotMachineController.MainLayoutHandler.Layout.FreeSpin:
                    baseSpin_WildPresentor.RefreshGeneratedFrameList();
                    break;
            }
        }

        private void RemoveFrameObjectsAndLists_FreeSpin(int index)
        {
            for (int i = 0; i < freeSpinMode[index].wildPresenter.Length; i++)
            {
                freeSpinMode[index].wildPresenter[i].RefreshGeneratedFrameList();
            }
        }

        public GameModeType GetCurrentType()
        {
            return currentGameType;
        }

        /// <summary>
        /// Marks every free-spin presenter of both modes as past setup. The wild presenter calls
        /// this once, on its first base-spin result.
        /// </summary>
        public void UpdateFreeSpinOnSetupFlag()
        {
            for (int i = 0; i < freeSpinMode[0].wildPresenter.Length; i++)
            {
                freeSpinMode[0].wildPresenter[i].onSetup = false;
            }

            for (int i = 0; i < freeSpinMode[1].wildPresenter.Length; i++)
            {
                freeSpinMode[1].wildPresenter[i].onSetup = false;
            }
        }

        public void UpdateBaseSpinOnSetupFlag(bool onSetup)
        {
            baseSpin_WildPresentor.onSetup = onSetup;
        }
    }

    /// <summary>
    /// Groups what one free-spin mode shows and uses: its reel-set and bottom-bar objects, its reel
    /// controllers, and its wild presenters.
    /// </summary>
    [Serializable]
    public class FreeSpinMode
    {
        public GameModeType freeSpinType;
        public GameObject reelSetsObject;
        public GameObject bottomBarBetObject;
        public ValbeTia.SlotMachine.UnityUI.Reel.ReelController[] reelController;
        public Room7400WildPresenter[] wildPresenter;

        public FreeSpinMode(GameObject go, ValbeTia.SlotMachine.UnityUI.Reel.ReelController[] rc, Room7400WildPresenter[] wp,GameObject bottomBarGo, GameModeType type)
        {
            reelSetsObject = go;
            reelController = rc;
            wildPresenter = wp;
            bottomBarBetObject = bottomBarGo;
            freeSpinType = type;
        }

        /// <summary>
        /// Toggles the reel set and bottom bar together. The default argument hides both.
        /// </summary>
        public void ActiveGameObjects(bool setActive = false)
        {
            reelSetsObject.SetActive(setActive);
            bottomBarBetObject.SetActive(setActive);
        }
    }
}
