using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace OneSDK.Slot
{
    /// <summary>
    /// One row in the jackpot winners list. It needs a CanvasGroup and a GrabThumbnailUtility on
    /// the same GameObject, and the text fields must each carry a TextMeshProUGUI. Otherwise the
    /// calls below throw NullReferenceException.
    /// </summary>
    public class JackpotWinnerObject : MonoBehaviour
    {
        /// <summary>
        /// Holds the crown image
        /// </summary>
        public GameObject _crown;

        /// <summary>
        /// Player Name
        /// </summary>
        public GameObject _playerName;

        /// <summary>
        /// Contains the jp win amount
        /// </summary>
        public GameObject _jpWinAmount;

        /// <summary>
        /// Last Hit Date
        /// </summary>
        public GameObject _date;

        /// <summary>
        /// Last hit Time
        /// </summary>
        public GameObject _time;

        /// <summary>
        /// setting the image for crown
        /// </summary>
        public Sprite [] _crownImage;

        public void SetData(string amount, string playerName, string date, string time, string slotId)
        {
            _playerName.GetComponent<TextMeshProUGUI>().text = playerName;
            _jpWinAmount.GetComponent<TextMeshProUGUI>().text = amount;
            _date.GetComponent<TextMeshProUGUI>().text = date;
            _time.GetComponent<TextMeshProUGUI>().text = time;
            // The thumbnail is requested after the text is set, so the row shows its text even if
            // the image request for slotId is slow or fails.
            GetComponent<GrabThumbnailUtility>().GrabImageFor(slotId);
        }

        /// <summary>
        /// Display crown based on the jackpot type
        /// </summary>
        /// <param name="index"></param>
        /// <param name="jackpotTypeIndex"></param>
        public void SetWinnerCrown(int index, int jackpotTypeIndex)
        {
            // jackpotTypeIndex must be between 0 and _crownImage.Length - 1. Anything outside that
            // range throws IndexOutOfRangeException, and the crown keeps its previous sprite.
            _crown.GetComponent<Image>().sprite = _crownImage[jackpotTypeIndex];
        }

        /// <summary>
        /// Visibility is driven by CanvasGroup alpha only. Hiding a row this way leaves its
        /// interactable and blocksRaycasts settings unchanged.
        /// </summary>
        public bool IsVisible {
            get {
                // Any alpha above 0 counts as visible, including fades partway through.
                return GetComponent<CanvasGroup>().alpha > 0;
            }
            set { 
                // Only ever writes 1 or 0, which cancels any partial alpha set elsewhere.
                GetComponent<CanvasGroup>().alpha = value ? 1 : 0;
            }
        }
    }
}
