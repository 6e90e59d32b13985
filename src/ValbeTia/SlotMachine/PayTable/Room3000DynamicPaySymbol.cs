/*
 * Shows per-count win indicators for one paytable symbol: Start hides them all, and
 * EnableWinIndicator turns one on or off, picking its slot from the symbol count and the number of
 * indicator objects set.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room3000DynamicPaySymbol : DynamicPaySymbol
    {
        [Header("SymbolIndicator")]
        public GameObject[] winIndicator;
        private void Start()
        {
            DeactiveWinIndicator();
        }

        public override void EnableWinIndicator ( int i ,bool enable = true )
        {
            int startIndex = 0;

            // The offset depends on array length. With 2 indicators, counts 4 and 5 give slots 0
            // and 1; with 3, counts 3 to 5 give slots 0 to 2; with 4, count 3 gives slot 0 and
            // count 5 gives slot 2; a single indicator is always slot 0.
            switch ( winIndicator.Length )
            {
                case 1:
                    startIndex = 0;
                    break;
                case 2:
                {
                    startIndex = i - 4;
                    break;
                }
                case 3:
                {
                    startIndex = i - 3;
                    break;
                }
                case 4:
                {
                    startIndex = i - 3;
                    break;
                }
                case 5:
                {
                    // With 5 indicators a count of 1 to 5 gives 0 to 4.
                    startIndex = i - 1;
                    break;
                }
                default:
                    // Any other length, including zero, logs a warning and uses slot 0.
                    Debug.LogWarning ( "Please Check Paytable Win Indicator is not blank!  " );
                    startIndex = 0;
                    break;
            }

            winIndicator [ startIndex ].SetActive ( enable );
        }

        public override void DeactiveWinIndicator ()
        {
            // A null array is skipped; otherwise each entry is hidden.
            if ( winIndicator != null )
            {
                for ( int i = 0 ; i < winIndicator.Length ; i++ )
                {
                    winIndicator [ i ].SetActive ( false );
                }
            }
        }
    }
}
