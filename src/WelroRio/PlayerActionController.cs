/*
 * Turns each received leaderboard into a short queue of on-screen action popups for one tournament
 * room type. While enabled, the component listens on the shared tournament event dispatcher for
 * the leaderboard-received event. The handler checks that the active room matches pageType, then
 * copies every player whose action type includes at least one of six win or feature flags into
 * actionList. A coroutine then hands those players one at a time, waitTime seconds apart, to the
 * popup slots in playerActions, cycling through the slots. Disabling the component unregisters the
 * handler and stops the running coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelroRio
{
    public class PlayerActionController : MonoBehaviour
    {
        /// <summary>
        /// Compared against both the active room's type and each showing room's type; leaderboard
        /// events for any other type are ignored.
        /// </summary>
        [SerializeField] protected TournamentRoomType pageType = TournamentRoomType.NONE;
        /// <summary>
        /// Pool of popup slots reused in rotation; it must hold at least one element, because
        /// ApplyActions indexes it with counter.
        /// </summary>
        [SerializeField] private PopupPlayerAction[] playerActions;
        /// <summary>
        /// Delay in seconds between handing one player to a slot and handing the next.
        /// </summary>
        [SerializeField] private float waitTime = 0.5f;

        private LeaderboardData _leaderboardData;
        private TournamentRoomData _tournamentData;

        private List<PlayerData> actionList;
        /// <summary>
        /// Index of the slot used last; it persists across leaderboard updates, so a new batch
        /// continues the rotation instead of restarting at slot zero.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Handle to the running batch, kept so a newer leaderboard or OnDisable can stop it.
        /// </summary>
        private Coroutine coApplyAction;
        [SerializeField] private List<PlayerData> currentActionList;

        private void Start()
        {

        }

        private void OnEnable()
        {
            // Registration happens only when the manager instance exists; otherwise this
            // controller receives no leaderboard events until it is enabled again.
            if (TournamentGameManager.Instance != null)
            {
                TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedLeaderboard, OnReceiveCurrentLeaderboardData);
            }
        }

        private void OnDisable()
        {
            if (TournamentGameManager.Instance != null)
            {
                TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedLeaderboard, OnReceiveCurrentLeaderboardData);
            }

            // Stops any batch that is still being played out.
            CheckCoroutineStatus();
        }

        /// <summary>
        /// Runs on every receivedLeaderboard dispatch; the early returns below leave the previous
        /// room, leaderboard and running batch untouched.
        /// </summary>
        private void OnReceiveCurrentLeaderboardData()
        {
            if (TournamentGameManager.Instance.currentActiveRoomData == null)
            {
                return;
            }

            if (TournamentGameManager.Instance.currentActiveRoomData.mTournamentType != pageType)
            {
                return;
            }

            if(TournamentGameManager.Instance.currentShowingRoomDataArray == null)
            {
                return;
            }

            _leaderboardData = TournamentGameManager.Instance.resolvedCurrentLeaderboardData;
            // Array.Find returns the first room with the matching type, or null when none matches,
            // which ends processing below.
            TournamentRoomData mCurrentActiveRoomData = Array.Find(TournamentGameManager.Instance.currentShowingRoomDataArray, x => x.mTournamentType == pageType);

            if (mCurrentActiveRoomData == null)
            {
                return;
            }

            // Data counts as new when the SessionId or the RoomId differs.
            bool isDifferentData = (_tournamentData != null && (_tournamentData.SessionId != mCurrentActiveRoomData.SessionId ||
                _tournamentData.RoomId != mCurrentActiveRoomData.RoomId));

            // new data
            if (_tournamentData == null || isDifferentData)
            {
                // When the ids match, the earlier room reference is kept rather than replaced.
                _tournamentData = mCurrentActiveRoomData;
            }

            // The manager's resolved leaderboard can be null, for example after its data has been
            // reset.
            if (_tournamentData == null || _leaderboardData == null)
            {
                return;
            }

            if(actionList != null && actionList.Count > 0)
            {
                actionList.Clear();
            }

            // Rebuilt from scratch for every leaderboard, so a player appears only if the latest
            // data still carries an action.
            actionList = new List<PlayerData>();

            for (int i = 0; i < _leaderboardData.playerDataArr.Length; i++)
            {
                if (_leaderboardData.playerDataArr[i].PlayerActionType != TournamentPlayerActionType.NONE)
                {
                    // A player qualifies when their flags contain any one of these six values; a
                    // value combining FreeSpin with some other flag still qualifies, because
                    // HasFlag tests only the listed bits.
                    if (HasFlag(_leaderboardData.playerDataArr[i].PlayerActionType, TournamentPlayerActionType.BigWin) ||
                        HasFlag(_leaderboardData.playerDataArr[i].PlayerActionType, TournamentPlayerActionType.Bonus) ||
                        HasFlag(_leaderboardData.playerDataArr[i].PlayerActionType, TournamentPlayerActionType.FreeSpin) ||
                        HasFlag(_leaderboardData.playerDataArr[i].PlayerActionType, TournamentPlayerActionType.MegaWin) ||
                        HasFlag(_leaderboardData.playerDataArr[i].PlayerActionType, TournamentPlayerActionType.SuperWin) ||
                        HasFlag(_leaderboardData.playerDataArr[i].PlayerActionType, TournamentPlayerActionType.UltraWin))
                    {
                        actionList.Add(_leaderboardData.playerDataArr[i]);
                    }
                }
            }

            if (actionList != null && actionList.Count > 0)
            {
                // Stopping the previous batch first means only the newest leaderboard is played
                // out; players not yet shown from the old batch are dropped.
                CheckCoroutineStatus();
                // Started by method name; the returned handle is stored so CheckCoroutineStatus
                // can stop it later.
                coApplyAction = StartCoroutine("ApplyActions");
            }
        }

        private void CheckCoroutineStatus()
        {
            if (coApplyAction != null)
            {
                StopCoroutine(coApplyAction);
            }
        }

        /// <summary>
        /// Walks actionList in order and advances the slot index before each use; with three slots
        /// and counter at 0, the slots used are 1, 2, 0, 1 and so on. Moving the slot to the last
        /// sibling draws it above the other popups under the same parent.
        /// </summary>
        private IEnumerator ApplyActions()
        {
            for (int i = 0; i < actionList.Count; i++)
            {
                if (counter == playerActions.Length - 1)
                {
                    counter = 0;
                }
                else
                {
                    counter++;
                }

                playerActions[counter].gameObject.transform.SetAsLastSibling();
                playerActions[counter].AssignActionInfo(actionList[i]);

                yield return new WaitForSeconds(waitTime);
            }
        }

        private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
        {
            // True only when every bit of _targetAction is set; for a single-bit target this is a
            // membership test, e.g. (BigWin | Bonus) & Bonus equals Bonus.
            return (_playerAction & _targetAction) == _targetAction;
        }
    }
}
