/*
 * Writes a masked "name WINS amount" line into both language texts of a localized label.
 */
using WelleNia.Localization;
using UnityEngine;

namespace CybeTra.Game
{
    public class Portrait_WinHistoryTabView : MonoBehaviour
    {
        [SerializeField] private UILocalization text;

        public void InsertValue(string playerName, double amount)
        {
            // Keeps at most four characters and appends the mask, so "Alexander" becomes
            // "Alex****" and "Bo" becomes "Bo****".
            if (playerName.Length > 4)
                playerName = playerName.Remove(4);
            playerName += "****";
            text.englishText = playerName + " WINS " + amount;
            text.chineseText = playerName + " 赢 " + amount;
        }
    }
}
