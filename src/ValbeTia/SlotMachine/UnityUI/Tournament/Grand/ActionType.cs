/*
 * Numbers the grand tournament's synced actions in hundred-wide blocks: 100s for game server data,
 * 200s for client sync, 300s for player button presses and 999 for slot-specific actions; explicit
 * values keep each number fixed whatever the member order.
 */
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand
{
    //a same list as v2 server's ttmServer.js
    public enum ActionType
    {
        /// <summary>
        /// Undefined takes 0 implicitly, so a default ActionType is Undefined, and no member lies
        /// between 1 and 99.
        /// </summary>
        Undefined,

        // GameServerData
        GameServerData_SlotLogin                               = 100,
        GameServerData_SlotSpin                                = 101,
        GameServerData_SlotFreeSpin                            = 102,
        GameServerData_SlotPreFreeSpin                         = 103,
        GameServerData_SlotBonus                               = 104,

        // GameClientSync
        GameClientSync_SetLineBet                              = 200,
        /// <summary>
        /// The client sync block runs from 200 to 206 with no gaps.
        /// </summary>
        GameClientSync_StartAutoSpin                           = 201,
        GameClientSync_AutoSpinSpin                            = 202,
        GameClientSync_StopAutoSpin                            = 203,
        GameClientSync_PopOutStart                             = 204,
        GameClientSync_PopOutEnd                               = 205,
        GameClientSync_SyncRandomPopOutSeed                    = 206,

        // action sync by both client and game server
        PlayerAction_PressBaseGameSpin                         = 300,
        PlayerAction_PressBaseGameStop                         = 301,
        PlayerAction_PressFreeGameStart                        = 302,
        PlayerAction_PressFreeGameSpin                         = 303,
        PlayerAction_PressFreeGameStop                         = 304,
        PlayerAction_PressSyncedButton                         = 305,
        PlayerAction_PressStopAutospinButton                   = 306,

        // slot specific start from 999
        SlotCustom                                          = 999,
    }
}
