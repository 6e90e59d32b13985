/*
 * Fills the info panel with the round label, in both English and Chinese, and with the table's
 * minimum and maximum bet.
 */
using WelleNia.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_InfoView : MonoBehaviour
    {
        [SerializeField] private GameObject roundNameObj;
        [SerializeField] private GameObject tableMinObj;
        [SerializeField] private GameObject tableMaxObj;

        public void InitRoundName(int tableId, string roundName)
        {
            // A table id of 7 gives "TB07", because of the "00" format.
            roundNameObj.GetComponent<UILocalization>().englishText = "TB" + tableId.ToString("00") + "  ROUND ID :" + roundName;
            roundNameObj.GetComponent<UILocalization>().chineseText = "TB" + tableId.ToString("00") + "  牌局 :" + roundName;
            // Called after both strings are set so the localization component can pick the one for
            // the current language.
            roundNameObj.GetComponent<UILocalization>().ReceiveLocalization();

        }

        public void InitTableLimit(int minBet, int maxBet)
        {
            // Both limits are formatted by AmtDisplayCalculation.CheckAmount before display.
            tableMinObj.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(minBet);
            tableMaxObj.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(maxBet);
        }
    }
}
