/*
 * Picks the coin sequence for the Room 204 muse bonus. Each draw is mapped through
 * Muses.GetMuseType to the muses it lights, and per-muse counts rise. Drawing stops at the first
 * draw after which any muse has 5 coins. GenerateCoins must run before TotalWinningMuses and
 * WinningMuses, which report the muses that reached 5 as indices 0 left, 1 middle, 2 right.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.Room204Muse
{
    public class MuseAlgorithm
    {
        private int leftMuseCount;
        private int middleMuseCount;
        private int rightMuseCount;
        private int totalWins;
        private List<int> coinResults;
        private List<int> winningMuses;
        /// <summary>
        /// Never reached: every coin value adds at least one count, so after 13 draws some muse has
        /// at least 5.
        /// </summary>
        private int totalIterationNeeded = 15;

        private AlgorithmType algoType;

        /// <summary>
        /// Normal draws at random; the others force one coin every draw and so fix the winners:
        /// AllWin's coin 7 makes muses 0, 1 and 2 win after 5 draws, TwoWinA gives 0 and 2, TwoWinB
        /// 1 and 2, TwoWinC 0 and 1.
        /// </summary>
        public enum AlgorithmType
        {
            Normal,
            AllWin,
            TwoWinA,
            TwoWinB,
            TwoWinC
        };

        public MuseAlgorithm(AlgorithmType type = AlgorithmType.Normal)
        {
            algoType = type;
        }

        public List<int> GenerateCoins()
        {
            winningMuses = new List<int>();
            coinResults = new List<int>();

            for (int i = 0; i < totalIterationNeeded; i++)
            {
                int coin;

                switch(algoType)
                {
                    case AlgorithmType.Normal:
                    default:
                        // Unity's integer Random.Range excludes the upper bound, so this draws 1
                        // to 6 and never coin 7.
                        coin = Random.Range(1, 7);
                        break;
                    case AlgorithmType.AllWin:
                        coin = 7;
                        break;
                    case AlgorithmType.TwoWinA:
                        coin = 6;
                        break;
                    case AlgorithmType.TwoWinB:
                        coin = 5;
                        break;
                    case AlgorithmType.TwoWinC:
                        coin = 3;
                        break;
                }

                CountMuseCoinAllocation(coin);

                coinResults.Add(coin);

                bool toTerminate = CheckWinningConditionMet();

                if (toTerminate)
                    break;
            }

            return coinResults;
        }

        /// <summary>
        /// Every muse at 5 or more on the stopping draw is recorded, so two or three can win at
        /// once.
        /// </summary>
        bool CheckWinningConditionMet()
        {
            if (leftMuseCount >= 5)
            {
                winningMuses.Add(0);
                ++totalWins;
            }

            if (middleMuseCount >= 5)
            {
                winningMuses.Add(1);
                ++totalWins;
            }

            if (rightMuseCount >= 5)
            {
                winningMuses.Add(2);
                ++totalWins;
            }

            if (totalWins > 0)
                return true;

            return false;
        }

        public int TotalWinningMuses()
        {
            return totalWins;
        }

        public List<int> WinningMuses()
        {
            return winningMuses;
        }

        void CountMuseCoinAllocation(int coinType)
        {
            Muses.MuseType muse = Muses.GetMuseType(coinType);
            if ((muse & Muses.MuseType.LEFT_PURPLE) == Muses.MuseType.LEFT_PURPLE)
                leftMuseCount++;

            if ((muse & Muses.MuseType.MIDDLE_GOLD) == Muses.MuseType.MIDDLE_GOLD)
                middleMuseCount++;

            if ((muse & Muses.MuseType.RIGHT_GREEN) == Muses.MuseType.RIGHT_GREEN)
                rightMuseCount++;
        }
    }
}
