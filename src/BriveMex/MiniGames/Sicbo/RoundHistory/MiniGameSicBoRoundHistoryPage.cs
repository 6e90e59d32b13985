/*
 * Fills one round-history page with the round label, the Big and Small bet and refund totals, the
 * dice faces and their sum, a glow on the winning side, and two recycled player lists. ProcessData
 * stores the round, sizes and refills both lists, then writes the page fields. List cells read
 * their rows back through GetHistoryItemData, so the round has to be stored before the cells are
 * filled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.MiniGames.Sicbo.RoundHistory
{
    public class MiniGameSicBoRoundHistoryPage : MonoBehaviour
    {
        [Space(5f)]
        [Header("Round History UI References")]
        [SerializeField] Text txtRound;
        [SerializeField] Text txtBigTotalBet;
        [SerializeField] Text txtBigTotalRefund;
        [SerializeField] Text txtSmallTotalBet;
        [SerializeField] Text txtSmallTotalRefund;
        [SerializeField] Image imgGlowBig;
        [SerializeField] Image imgGlowSmall;

        [Space(5f)]
        [Header("Round History Item Parent")]
        [SerializeField] LoopVerticalScrollRect scrollRectBig;
        [SerializeField] LoopVerticalScrollRect scrollRectSmall;

        [Space(5f)]
        [Header("Dice Sprite References")]
        [SerializeField] Sprite[] diceFaces;
        [SerializeField] Image[] imgResult;
        [SerializeField] Text txtResult;

        private TaiXiuRoundHistoryNode roundData;
        private string roundDefaultData = string.Empty;

        private void Awake()
        {
            if (txtRound != null)
            {
            }
        }

        public void ProcessData(object _obj)
        {
            // A node of any other type leaves roundData null, and the next line throws.
            roundData = _obj as TaiXiuRoundHistoryNode;
            scrollRectBig.totalCount = roundData.PlaceBigPlayers.nodes.Count;
            // RefillCells(0) restarts each list from its first row.
            scrollRectBig.RefillCells(0);
            scrollRectSmall.totalCount = roundData.PlaceSmallPlayers.nodes.Count;
            scrollRectSmall.RefillCells(0);
            SetHistoryPageData();
        }

        public object GetHistoryItemData(MiniGameSicBoRoundHistoryDataType.DataType _dataType, int _index)
        {
            switch (_dataType)
            {
                case MiniGameSicBoRoundHistoryDataType.DataType.Big:
                    // The index is not range-checked; it must be below the count given to the
                    // matching list.
                    return roundData.PlaceBigPlayers.nodes[_index];

                case MiniGameSicBoRoundHistoryDataType.DataType.Small:
                    return roundData.PlaceSmallPlayers.nodes[_index];

                default:
                    // Reached only for a value outside the two named members.
                    Debug.LogFormat("Accessing invalid data type:  {0}", _dataType.ToString());
                    return null;
            }
        }

        public void PostLocaleUpdate()
        {
            // txtRound.text acts as the format string, with {0} replaced by the round id; once the
            // placeholder is replaced, later calls leave the text unchanged.
            txtRound.text = string.Format(txtRound.text, roundData.CurrentRoundId.ToString());
        }

        private void SetHistoryPageData()
        {
            if (roundData != null)
            {
                txtBigTotalBet.text = ConvertToThousand((int)roundData.PlaceBigPlayers.TotalBets);
                txtBigTotalRefund.text = ConvertToThousand((int)roundData.PlaceBigPlayers.TotalRefunds);
                txtSmallTotalBet.text = ConvertToThousand((int)roundData.PlaceSmallPlayers.TotalBets);
                txtSmallTotalRefund.text = ConvertToThousand((int)roundData.PlaceSmallPlayers.TotalRefunds);

                int diceSum = 0;
                for (int i = 0; i < imgResult.Length; i++)
                {
                    // Face values 1 to 6 map to diceFaces[0] to [5]; imgResult.Length sets how
                    // many results are read, so WinResults must hold at least that many.
                    imgResult[i].sprite = diceFaces[roundData.Result.WinResults[i] - 1];
                    diceSum += roundData.Result.WinResults[i];
                }
                txtResult.text = "= " + diceSum.ToString("# #");

                // WinType 1 lights the Big glow; any other value lights the Small glow.
                if (roundData.Result.WinType == 1)
                {
                    imgGlowBig.gameObject.SetActive(true);
                    imgGlowSmall.gameObject.SetActive(false);
                }
                else
                {
                    imgGlowSmall.gameObject.SetActive(true);
                    imgGlowBig.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("<color=green>[ROUND HISTORY]</color><color=red> Round data is null.</red>");
            }
        }

        /// <summary>
        /// Values of 1000 or more are divided by 1000, the remainder is dropped and a k is added:
        /// 12345 becomes 12k and 1234567 becomes 1,234k. Below 1000 the number prints unchanged,
        /// except 0, which the # placeholders turn into an empty string.
        /// </summary>
        private string ConvertToThousand(int _num)
        {
            string format = "#,###,###,###";
            if (_num >= 1000)
            {
                return (_num / 1000).ToString(format) + "k";
            }
            return _num.ToString(format);
        }
    }
}
