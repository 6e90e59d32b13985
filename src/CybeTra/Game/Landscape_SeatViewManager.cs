/*
 * Routes per-seat player updates to up to eight table seat views and one bottom seat view. Awake
 * maps the table views to seat ids 1 to 8, and InsertMySeat maps a single seat id to the bottom
 * view. Each update method looks the seat id up in both dictionaries and forwards to whichever
 * view holds it. topSeatId is shared state: ShowWinner and ShowHighWin set it, HideHighWin clears
 * it to 0, and ActiveSeat reads it to flag the top seat. The dictionary-based methods skip an
 * unmapped seat id instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_SeatViewManager : MonoBehaviour
    {
        // ================================= Variable =================================
        [Header("Main Seat Content")]
        [SerializeField]
        private Landscape_SeatView[] mainSeatView;        

        /// <summary>
        /// The view for the local player's seat; it is reachable by seat id only after
        /// InsertMySeat, though ResetBetStatus resets it directly.
        /// </summary>
        [SerializeField]
        private Landscape_BottomSeatView bottomSeatView;

        /// <summary>
        /// Seat id of the current top seat; 0 means none, as set by HideHighWin.
        /// </summary>
        private int topSeatId;


        // ================================= Dictionary =================================
        private Dictionary<int, Landscape_SeatView> seat = new Dictionary<int, Landscape_SeatView>();



        /// <summary>
        /// Holds at most one entry, because InsertMySeat replaces the whole dictionary each time.
        /// </summary>
        private Dictionary<int, Landscape_BottomSeatView> bottomSeat = new Dictionary<int, Landscape_BottomSeatView>();


        // ================================= void =================================
        private void Awake()
        {
            seat = new Dictionary<int, Landscape_SeatView>();

            // The count of eight is fixed, so mainSeatView needs at least eight entries or
            // indexing throws. Entry i gets seat id i+1: mainSeatView[0] becomes seat 1 and
            // mainSeatView[7] becomes seat 8.
            for (int i = 0; i < 8; i++)
            {
                int ID = i + 1;
                seat.Add(ID, mainSeatView[i]);
            }
        }

        public void InsertMySeat(int seatId)
        {
            // Seat id 0 counts as no seat, so the previous bottom mapping is kept.
            if (seatId != 0)
            {
                // A fresh dictionary drops the old seat id, so after a seat change only the newest
                // id points at bottomSeatView.
                bottomSeat = new Dictionary<int, Landscape_BottomSeatView>();

                bottomSeat.Add(seatId, bottomSeatView);
            }
        }

        public void ActiveSeat(Baccarat_GamePlayerData playerData, int playerId)
        {
            // Rebuilds the same 1 to 8 mapping if the dictionary is empty when a player is seated.
            if (seat.Count == 0)
            {
                seat = new Dictionary<int, Landscape_SeatView>();

                for (int i = 0; i < 8; i++)
                {
                    int ID = i + 1;
                    seat.Add(ID, mainSeatView[i]);
                }
            }

            // The local player's seat can be in both dictionaries, so it is shown on the table
            // view and on the bottom view. The flags mark whether this is the viewing player and
            // whether the seat equals topSeatId.
            if (seat.ContainsKey(playerData._seatId))
            {
                seat[playerData._seatId].ActiveSeat(
                    playerData._playerId, 
                    playerData._userName, 
                    playerData._credit, 
                    playerData._avatarLink, 
                    playerData._nickname, 
                    playerData._message, 
                    playerId == playerData._playerId,
                    playerData._seatId == topSeatId,
                    playerData._biggestWin,
                    playerData._biggestWinStreak,
                    playerData._biggestWinRate,
                    playerData._winStreak,
                    playerData._joinDate,
                    playerData._currency,
                    playerData._displayId);                
            }

            if (bottomSeat.ContainsKey(playerData._seatId))
            {
                bottomSeat[playerData._seatId].ActiveSeat(
                    playerData._playerId, 
                    playerData._userName, 
                    playerData._credit, 
                    playerData._avatarLink, 
                    playerData._nickname, 
                    playerData._message, 
                    playerId == playerData._playerId, 
                    playerData._biggestWin, 
                    playerData._biggestWinStreak,
                    playerData._biggestWinRate,
                    playerData._winStreak,
                    playerData._seatId,
                    playerData._joinDate,
                    playerData._currency,
                    playerData._displayId);
            }

            // Bets are pushed even when the seat id is unmapped; UpdateBet then does nothing.
            UpdateBet(playerData._seatId, playerData._betList);
        }

        public void DeactiveSeat(int seatId)
        {
            if (seat.ContainsKey(seatId))
            {
                seat[seatId].DeactiveSeat();
            }

            if (bottomSeat.ContainsKey(seatId))
            {
                bottomSeat[seatId].DeactiveSeat();
            }
        }

        /// <summary>
        /// Deactivates only the table views; the bottom view and both dictionaries are left as they
        /// are.
        /// </summary>
        public void ResetSeat()
        {
            for (int i = 0; i < mainSeatView.Length; i++)
            {
                mainSeatView[i].DeactiveSeat();
            }
        }

        public void UpdateBalance(int seatId, double credit)
        {
            if (seat.ContainsKey(seatId))
            {
                seat[seatId].UpdateBalance(credit);
            }

            if (bottomSeat.ContainsKey(seatId))
            {
                bottomSeat[seatId].UpdateBalance(credit);
            }
        }

        public void UpdateBet(int seatId, int[] value)
        {
            if (seat.ContainsKey(seatId))
            {
                seat[seatId].UpdateBet(value);
            }

            if (bottomSeat.ContainsKey(seatId))
            {
                bottomSeat[seatId].UpdateBet(value);
            }
        }

        /// <summary>
        /// Unlike ResetSeat, this also resets bottomSeatView, whether or not a seat id is mapped to
        /// it.
        /// </summary>
        public void ResetBetStatus()
        {
            for (int i = 0; i < mainSeatView.Length; i++)
            {
                mainSeatView[i].ResetBetStatus();
            }

            bottomSeatView.ResetBetStatus();
        }

        public void ShowWinner(List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_ShowHandData showHandData, bool[] win, int topSeatId)
        {
            // Stored first so that later ActiveSeat calls flag the top seat. Only table views show
            // the win; entries with seat id -1 are skipped.
            this.topSeatId = topSeatId;

            foreach (var u in playerResultData)
            {
                if(u.seatId != -1)
                {
                    if (seat.ContainsKey(u.seatId))
                    {
                        seat[u.seatId].ShowWin(u, showHandData.resultType, win, u.seatId == topSeatId);
                    }
                }
            }
        }

        public void ShowHighWin(int seatId)
        {
            topSeatId = seatId;

            foreach (var u in mainSeatView)
            {
                u.HideHighWin();
            }

            // Seat id n maps to index n-1, so seat 3 uses mainSeatView[2]. Ids of 9 and above only
            // clear highlights, while topSeatId still records them.
            if (seatId < 9)
            {
                mainSeatView[seatId - 1].ShowHighWin();
            }
        }

        public void HideHighWin()
        {
            foreach (var u in mainSeatView)
            {
                u.HideHighWin();
            }

            topSeatId = 0;
        }

        /// <summary>
        /// Looks only at the first seat id; returns null for an empty list or an unknown seat id,
        /// otherwise the seat's ReturnAvatar result.
        /// </summary>
        public Texture ReturnAvatar(List<int> seatId)
        {
            if(seatId.Count == 0)
            {
                return null;
            }

            if (seat.ContainsKey(seatId[0]))
            {
                return seat[seatId[0]].ReturnAvatar();
            }

            return null;
        }
        
        public void JumpingBetting(int seatId)
        {
            
            // Only table views animate betting; the bottom view is not involved.
            if (seat.ContainsKey(seatId))
            {
                seat[seatId].JumpBetting();
            }

        }

        public bool CheckWinStreak(int seatId)
        {
            // The table view is checked first, so for a seat that is in both dictionaries its
            // answer wins. The method returns false when neither dictionary has the id.
            if (seat.ContainsKey(seatId))
            {
                return seat[seatId].CheckWinStreak();
            }

            if (bottomSeat.ContainsKey(seatId))
            {
                return bottomSeat[seatId].CheckWinStreak();
            }

            return false;
        }
    }
}
