// Project class (was missing): the MonkeyKing result panel: the winning icon, its payout and the battle bonus.
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingResultObject : MonoBehaviour
    {
        [SerializeField] private GameObject currentResult;
        [SerializeField] private Image iconImage;
        [SerializeField] private Sprite[] iconSprites;
        [SerializeField] private Text payoutText;
        [SerializeField] private GameObject bonusResult;
        [SerializeField] private Text bonusText;

        public int Icon { get; private set; }
        public double Payout { get; private set; }
        public int BonusType { get; private set; }
        public int BonusWin { get; private set; }

        /// <summary>
        /// bonusType 0 is no bonus; bonusWin 1 means the battle was won.
        /// </summary>
        public void SetResultData(int icon, double payout, int bonusType, int bonusWin)
        {
            Icon = icon;
            Payout = payout;
            BonusType = bonusType;
            BonusWin = bonusWin;
            // A null sprite from the lookup leaves the previous icon in place.
            Sprite sprite = MonkeyKingIconSprites.Get(iconSprites, icon);
            if (sprite != null)
            {
                iconImage.sprite = sprite;
            }
            // Default double formatting, so a payout of 2.5 shows as "x2.5".
            payoutText.text = "x" + payout;
            bonusResult.SetActive(bonusType != 0);
            // Any bonusWin other than 1 reads as a loss; with no bonus the text is cleared and the
            // bonus part is hidden.
            bonusText.text = bonusType == 0 ? string.Empty : (bonusWin == 1 ? "WIN" : "LOSE");
        }

        public void ActiveCurrentResult(bool active)
        {
            currentResult.SetActive(active);
        }

        public void HideBonusResult()
        {
            // Hides only the bonus part; BonusType and BonusWin keep their values.
            bonusResult.SetActive(false);
        }
    }
}
