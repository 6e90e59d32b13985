/*
 * Drives one pop-up that holds four sub-panels (transaction log, history, instruction and round
 * history) plus shared prev and next buttons. The pop-up itself is shown and hidden through its
 * CanvasGroup's alpha, raycast blocking and interactability, not by deactivating the object. Every
 * Show method makes the pop-up visible. Passing true shows that method's panel and hides the
 * others, while passing false hides only its own panel and leaves the pop-up open. The history and
 * instruction panels switch by SetActive, and the transaction and round-history panels are toggled
 * through their own controllers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.MiniGames
{
    public class MiniGameSicBoPopUpController : MonoBehaviour
    {
        [SerializeField] Button btnNext;
        [SerializeField] Button btnPrev;
        [SerializeField] Button btnClose;

        [SerializeField] GameObject goTransaction;
        [SerializeField] GameObject goHistory;
        [SerializeField] GameObject goInstruction;
        [SerializeField] GameObject goRoundHistory;

        // Start is called before the first frame update
        void Start()
        {
            btnClose.onClick.AddListener(ClosePopUp);
            // The pop-up starts with every panel and the pop-up itself hidden.
            ClosePopUp();
        }

        public void ShowHistory(bool isShow = true)
        {
            EnablePopUp(true);
            EnableNextBtn(false);

            if (isShow)
            {
                goTransaction.GetComponent<MGSicBoTransactionLogController>().HidePopup();                
                goHistory.SetActive(isShow);
                goInstruction.SetActive(!isShow);
                goRoundHistory.GetComponent<Sicbo.RoundHistory.MiniGameSicBoRoundHistoryController>().HidePopup();
            }
            else
            {
                goHistory.SetActive(isShow);
            }
        }

        public void ShowRoundHistory(bool isShow = true)
        {
            EnablePopUp(true);
            EnableNextBtn(false);

            if (isShow)
            {
                goTransaction.GetComponent<MGSicBoTransactionLogController>().HidePopup();                
                // The round-history view also activates the history object and hides the
                // instruction panel.
                goHistory.SetActive(isShow);
                goInstruction.SetActive(!isShow);
                goRoundHistory.GetComponent<Sicbo.RoundHistory.MiniGameSicBoRoundHistoryController>().ShowPopup();
            }
            else
            {
                goRoundHistory.GetComponent<Sicbo.RoundHistory.MiniGameSicBoRoundHistoryController>().HidePopup();
            }
        }

        public void ShowTransaction(bool isShow = true)
        {
            EnablePopUp(true);

            if (isShow)
            {
                // Prev and next buttons are hidden while this panel is showing and shown again
                // when it is hidden.
                EnableNextBtn(!isShow);
                goTransaction.GetComponent<MGSicBoTransactionLogController>().ShowPopup();
                goHistory.SetActive(!isShow);
                goInstruction.SetActive(!isShow);
                goRoundHistory.GetComponent<Sicbo.RoundHistory.MiniGameSicBoRoundHistoryController>().HidePopup();
            }
            else
            {
                EnableNextBtn(!isShow);
                goTransaction.GetComponent<MGSicBoTransactionLogController>().HidePopup();
            }
        }

        public void ShowInstruction(bool isShow = true)
        {
            EnablePopUp(true);

            if (isShow)
            {
                EnableNextBtn(!isShow);
                goInstruction.SetActive(isShow);
                goTransaction.GetComponent<MGSicBoTransactionLogController>().HidePopup();
                goHistory.SetActive(!isShow);
                goRoundHistory.GetComponent<Sicbo.RoundHistory.MiniGameSicBoRoundHistoryController>().HidePopup();
            }
            else
            {
                EnableNextBtn(!isShow);
                goInstruction.SetActive(isShow);
            }
        }

        public void ClosePopUp()
        {
            goTransaction.GetComponent<MGSicBoTransactionLogController>().HidePopup();
            goHistory.SetActive(false);
            goInstruction.SetActive(false);
            goRoundHistory.GetComponent<Sicbo.RoundHistory.MiniGameSicBoRoundHistoryController>().HidePopup();

            EnablePopUp(false);
        }

        public void EnablePopUp(bool isActive = true)
        {
            // Needs a CanvasGroup on this object; it is looked up again on every call.
            GetComponent<CanvasGroup>().alpha = isActive ? 1 : 0;
            GetComponent<CanvasGroup>().blocksRaycasts = isActive ? true : false;
            GetComponent<CanvasGroup>().interactable = isActive ? true : false;
        }

        public void EnableNextBtn(bool isActive = true)
        {
            btnPrev.gameObject.SetActive(isActive);
            btnNext.gameObject.SetActive(isActive);
        }
    }
}
