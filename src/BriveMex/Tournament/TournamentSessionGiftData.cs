// Missing own class (BriveMex.Tournament): a session prize row, written from TournamentSessionGameDataViewDetail.
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Tournament
{
    /// <summary>
    /// One prize row of a session's prize box: the gift's icon, picked by its type (its index in
    /// the bonus reward list), and its amount. A gift without an amount hides its row, as the box
    /// is sized for the gifts with a positive amount only.
    /// </summary>
    public class TournamentSessionGiftData : MonoBehaviour
    {
        [SerializeField] private Text txtGiftAmount;
        [SerializeField] private Image imgGiftIcon;
        [SerializeField] private Sprite[] giftTypeSprites;

        private int giftType;
        private int giftAmount;

        public int GiftType { get { return giftType; } }
        public int GiftAmount { get { return giftAmount; } }

        public void InsertData(int _giftType, int _giftAmount)
        {
            giftType = _giftType;
            giftAmount = _giftAmount;

            if (txtGiftAmount != null)
            {
                txtGiftAmount.text = _giftAmount.ToString("###,###,##0");
            }

            if (imgGiftIcon != null && giftTypeSprites != null && giftTypeSprites.Length > 0)
            {
                imgGiftIcon.sprite = giftTypeSprites[Mathf.Clamp(_giftType, 0, giftTypeSprites.Length - 1)];
            }

            gameObject.SetActive(_giftAmount > 0);
        }
    }
}
