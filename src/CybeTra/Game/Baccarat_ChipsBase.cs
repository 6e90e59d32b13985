// Shared part of missing project classes (a base written with them, not in the code): the chips on the five bet areas, per seat, shared by the landscape and portrait chip views.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// Areas are indexed banker, player, tie, player pair, banker pair. For each area it keeps
    /// every seat's amount and shows the table total and the local seat's amount. Chips the local
    /// player placed before the server answered (an echo) are counted in pending, so the server's
    /// confirmation of the same bet is not drawn twice.
    /// </summary>
    public abstract class Baccarat_ChipsBase : MonoBehaviour
    {
        public const int AREA_COUNT = 5;

        [SerializeField] protected Text[] areaTotalText;
        [SerializeField] protected Text[] myAreaText;
        [SerializeField] protected GameObject[] topWinnerMark;

        protected readonly Dictionary<int, int[]> seatBets = new Dictionary<int, int[]>();
        private readonly int[] pending = new int[AREA_COUNT];
        protected int mySeat;

        public void InsertMySeat(int seatId)
        {
            mySeat = seatId;
            Refresh();
        }

        public void InstantResetChip()
        {
            seatBets.Clear();
            for (int i = 0; i < AREA_COUNT; i++)
            {
                pending[i] = 0;
                if (topWinnerMark.Length > i && topWinnerMark[i] != null)
                {
                    topWinnerMark[i].SetActive(false);
                }
            }
            Refresh();
        }

        public int GetAmount(int seatId, int area)
        {
            int[] bets;
            return seatBets.TryGetValue(seatId, out bets) ? bets[area] : 0;
        }

        public int GetAreaTotal(int area)
        {
            int total = 0;
            foreach (int[] bets in seatBets.Values)
            {
                total += bets[area];
            }
            return total;
        }

        /// <summary>
        /// A placed bet. echo is true for the local player's own chips drawn before the server
        /// answered; the server's confirmation then only settles them.
        /// </summary>
        protected void AddChips(int area, int seatId, int amount, bool isMe, bool isTop, bool echo)
        {
            if (amount <= 0)
            {
                return;
            }
            if (isMe && echo)
            {
                pending[area] += amount;
            }
            else if (isMe && pending[area] >= amount)
            {
                pending[area] -= amount;
                return;
            }
            Bets(seatId)[area] += amount;
            if (isTop && topWinnerMark.Length > area && topWinnerMark[area] != null)
            {
                topWinnerMark[area].SetActive(true);
            }
            Refresh();
        }

        /// <summary>
        /// Removes an undone or refused bet; a refused echo also clears its pending count.
        /// </summary>
        protected void RemoveChips(int area, int seatId, int amount, bool isMe)
        {
            if (amount <= 0)
            {
                return;
            }
            if (isMe)
            {
                pending[area] = Mathf.Max(0, pending[area] - amount);
            }
            int[] bets = Bets(seatId);
            bets[area] = Mathf.Max(0, bets[area] - amount);
            Refresh();
        }

        private int[] Bets(int seatId)
        {
            int[] bets;
            if (!seatBets.TryGetValue(seatId, out bets))
            {
                bets = new int[AREA_COUNT];
                seatBets.Add(seatId, bets);
            }
            return bets;
        }

        private void Refresh()
        {
            for (int i = 0; i < AREA_COUNT; i++)
            {
                if (areaTotalText.Length > i && areaTotalText[i] != null)
                {
                    areaTotalText[i].text = AmtDisplayCalculation.CheckAmount(GetAreaTotal(i));
                }
                if (myAreaText.Length > i && myAreaText[i] != null)
                {
                    myAreaText[i].text = AmtDisplayCalculation.CheckAmount(GetAmount(mySeat, i));
                }
            }
        }
    }
}
