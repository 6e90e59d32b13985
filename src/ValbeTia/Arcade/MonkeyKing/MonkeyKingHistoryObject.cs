// Project class (was missing): one slot of the MonkeyKing results history (icon, side bet, bonus).
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingHistoryObject : MonoBehaviour
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private Sprite[] iconSprites;
        [SerializeField] private Text sideBetText;
        [SerializeField] private GameObject bonusMark;

        public int Icon { get; private set; }
        public string SideBet { get; private set; }
        public int BonusType { get; private set; }

        public void SetHistoryData(int icon, string type, int bonusType)
        {
            Icon = icon;
            SideBet = type;
            BonusType = bonusType;
            // When the lookup returns null the previous sprite stays, so an unknown icon shows
            // what this slot showed before.
            Sprite sprite = MonkeyKingIconSprites.Get(iconSprites, icon);
            if (sprite != null)
            {
                iconImage.sprite = sprite;
            }
            sideBetText.text = type;
            // Any non-zero bonus type shows the mark; the stored values are kept for reading back
            // through the properties.
            bonusMark.SetActive(bonusType != 0);
        }
    }
}
