/*
 * Adds real win indicators to a pay symbol: all start off, and one is toggled for a given symbol
 * count.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPaySymbolV2 : DynamicPaySymbol
    {

        [Header("SymbolIndicator")]
        public GameObject[] winIndicator;

        void Start()
        {
            DeactiveWinIndicator();
        }

        /// <summary>
        /// Maps a count to an indicator so that the highest count, 5, lands on the last entry. With
        /// n from 2 to 5 indicators the index is count - (6 - n); for example, 3 indicators map
        /// counts 3, 4, 5 to 0, 1, 2. A single indicator is always index 0, and any other length
        /// logs a warning and uses 0.
        /// </summary>
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int index = 0;
            switch (winIndicator.Length)
            {
                case 1:
                    index = 0;
                    break;
                case 2:
                    index = i - 4;
                    break;
                case 3:
                    index = i - 3;
                    break;
                case 4:
                    index = i - 2;
                    break;
                case 5:
                    index = i - 1;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    index = 0;
                    break;
            }

            if (winIndicator[index] != null)
            {
                winIndicator[index].SetActive(enable);
            }
        }

        public override void DeactiveWinIndicator()
        {
            if (winIndicator != null)
            {
                for (int i = 0; i < winIndicator.Length; i++)
                {
                    winIndicator[i].SetActive(false);
                }
            }
        }
    }
}
