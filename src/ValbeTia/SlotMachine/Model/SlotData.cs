using UnityEngine;
using BriveMex;

namespace ValbeTia.SlotMachine.Model
{
    [System.Serializable]
	public class SlotData 
	{
		// all lines of a cellsGameObject
		public int totalLines;

		// active lines of a cellsGameObject
		public int winLineCount;

		public int lineBet;
		public int betValue;

		public long totalWin;

		public long totalCoins;

		public float currencyRate;
		public string username;
		public string currencyName;

		// special spec for betting
		public Specification specData;

		// bonus amount when user get Bonus role
		public int bonusAmount;

		// jackpot amount when user get jackpot role
		public long jackpotAmount;

		// jackpot type when user get jackpot role
		public int jackpotType = -1;

		// total win coins of one kind
		public int totalWinOfAKind;

        // free spins data
        public int multiplier = 1;
		public long freeSpinsTotalCoinsWin;

        public int freeSpinAdd;
        public int freeSpinTotalCount; // free spin total mount
        public int freeSpinCurrentCount; // free spin game number

        // special foramt for settings
		public class Specification
		{
			public int totalLines;
			public int betValue;
			public int[] lineBetValuesArray;

			public int LargestLineBet {
				get {
					// Assumes lineBetValuesArray is sorted ascending; throws if the array is null
					// or empty.
					return lineBetValuesArray[lineBetValuesArray.Length-1];
				}
			}
		}

		public int totalBet {
			get {
				// Product of three ints, e.g. lineBet 5 * 20 lines * betValue 2 = 200; it can
				// overflow int for large values.
				return lineBet * totalLines * betValue;
			}
		}

        public int FreeSpinRemains
        {
            get
            {
                // The +1 counts the spin in progress: with 10 total and current 10, one spin
                // remains.
                return freeSpinTotalCount - freeSpinCurrentCount + 1;
            }
        }

		/// <summary>
		/// Copies the current coins balance from data manager.
		/// </summary>
		public SlotData CopyFromDataManager(ValbeTiaGameManager dataManager) {
			// Any fractional part of the balance is dropped by the cast to long.
			totalCoins = (long) dataManager.loginData.coinBalance;
			username = dataManager.loginData.playerName;
			currencyRate = dataManager.loginData.coinRate;
			currencyName = dataManager.loginData.currency;

			return this;
		}

		public override string ToString() {
			return string.Format("[SlotData: totalLines={0}, lineBet={1}, betValue={2}, totalWin={3}, totalCoins={4}, currencyRate={5}, username={6}, currencyName={7}, specData={8}, totalBet={9}]", totalLines, lineBet, betValue, totalWin, totalCoins, currencyRate, username, currencyName, specData, totalBet);
		}
	}
}
