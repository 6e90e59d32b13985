/*
 * Fills a popup list with one pooled row per transaction record and shows or hides the popup
 * through its CanvasGroup. Start creates the pool, keyed by the template row's name, and the list
 * of rows on screen. GenerateTransactionLog first hands every displayed row back to the pool. It
 * then takes one row per record, parents it under the container and passes each record field to
 * that row's setters. Rows are kept in generatedItems so the next call can return them to the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.MiniGames
{
    public class MGSicBoTransactionLogController : MonoBehaviour
    {
        [SerializeField] private List<TransactionLogData> logDatas;

        [SerializeField] private MGSicBoTransactionLogItem logItem;
        [SerializeField] private GameObject parentLogItemObj;
        [SerializeField] private ResourcePoolController poolControl;

        /// <summary>
        /// Rows taken from the pool and currently shown. ClearGeneratedItems returns only these, so
        /// a row must be added here to be recycled.
        /// </summary>
        private List<GameObject> generatedItems;
        private List<MGSicBoTransactionLogItem> logItems;

        /// <summary>
        /// Looked up on the first ShowPopup or HidePopup call, so either one works even if it runs
        /// before Start.
        /// </summary>
        private CanvasGroup thisCanvas;

        private void Start()
        {
            this.generatedItems = new List<GameObject>();
            // The pool key is the template object's name, and GetObjectFromPool below must use
            // that same key.
            this.poolControl.InitPool(this.logItem.gameObject.name, this.logItem.gameObject, 100, PoolInflationType.DOUBLE);
        }
        /// <summary>
        /// The GameObject stays active and only the CanvasGroup changes. Alpha, interactable and
        /// blocksRaycasts are set together, so a hidden popup is neither seen nor able to catch
        /// clicks.
        /// </summary>
        public void ShowPopup()
        {
            if (this.thisCanvas == null)
            {
                this.thisCanvas = this.GetComponent<CanvasGroup>();
            }
            this.thisCanvas.alpha = 1;
            this.thisCanvas.interactable = true;
            this.thisCanvas.blocksRaycasts = true;
        }
        public void HidePopup()
        {
            if (this.thisCanvas == null)
            {
                this.thisCanvas = this.GetComponent<CanvasGroup>();
            }
            this.thisCanvas.alpha = 0;
            this.thisCanvas.interactable = false;
            this.thisCanvas.blocksRaycasts = false;
        }
        /// <summary>
        /// Returns early when the list is still null. Otherwise each row's Divider is set back to
        /// half-transparent grey before pooling, undoing the zero alpha given to even rows, so a
        /// reused row starts with a visible divider.
        /// </summary>
        private void ClearGeneratedItems()
        {
            if (this.generatedItems == null)
            {
                return;
            }
            for (int i = 0; i < this.generatedItems.Count; i++)
            {
                // Each row must have a child named "Divider" with an Image component.
                generatedItems[i].gameObject.transform.Find("Divider").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                this.poolControl.ReturnObjectToPool(generatedItems[i]);
            }
            this.generatedItems.Clear();
        }
        public void ClearItemData()
        {
            this.logDatas = new List<TransactionLogData>();
        }
        public void GenerateTransactionLog(TransactionLogData[] datas)
        {
            // Old rows go back to the pool before new ones are taken, so repeated calls replace
            // the list rather than adding to it.
            ClearGeneratedItems();
            if (this.generatedItems == null)
            {
                this.generatedItems = new List<GameObject>();
            }
            // An empty array leaves the list empty, but a null array throws at Length.
            if (datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    var generateItems = this.poolControl.GetObjectFromPool(this.logItem.gameObject.name, true, 0);
                    generateItems.SetActive(true);
                    generateItems.transform.SetParent(this.parentLogItemObj.transform);
                    generateItems.transform.localScale = Vector3.one;
                    // Even indices get a fully transparent divider and odd ones keep the grey one.
                    // For three records, rows 0 and 2 hide it and row 1 shows it.
                    if (i % 2 == 0)
                    {
                        generateItems.gameObject.transform.Find("Divider").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0f);
                    }
                    // Copies the template's x and y. Converting the Vector2 to a Vector3 sets z to
                    // 0.
                    generateItems.transform.localPosition = new Vector2(this.logItem.gameObject.transform.localPosition.x,this.logItem.gameObject.transform.localPosition.y);
                    // The pooled object must carry MGSicBoTransactionLogItem, because each setter
                    // call looks it up again.
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundId(datas[i].GetRoundID());
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundDateTime(datas[i].GetDateTime());
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundBetType(datas[i].GetBetType());
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundAmountBet(datas[i].GetAmountBet());
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundReturnAmount(datas[i].GetReturnAmount());
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundNetCashReceived(datas[i].GetNetCash());
                    generateItems.GetComponent<MGSicBoTransactionLogItem>().SetRoundDiceResult(datas[i].GetResultDices());
                    this.generatedItems.Add(generateItems);
                }
            }
        }

        public class TransactionLogData
        {
            private long roundID;
            private long dateTime;
            private int betType;
            private List<int> resultDices;
            private long amountBet;
            private long returnAmount;
            private long netCashReceived;

            public TransactionLogData(long _roundID, long _dateTime, int _betType, List<int> _resultDices, long _amountBet, long _returnAmount, long _netCashReceived)
            {
                this.roundID = _roundID;
                this.dateTime = _dateTime;
                this.betType = _betType;
                this.resultDices = _resultDices;
                this.amountBet = _amountBet;
                this.returnAmount = _returnAmount;
                this.netCashReceived = _netCashReceived;
            }

            public long GetRoundID() { return this.roundID; }
            public long GetDateTime() { return this.dateTime; }
            public int GetBetType() { return this.betType; }
            /// <summary>
            /// Returns the same list the constructor stored, not a copy.
            /// </summary>
            public List<int> GetResultDices() { return this.resultDices; }
            public long GetAmountBet() { return this.amountBet; }
            public long GetReturnAmount() { return this.returnAmount; }
            public long GetNetCash() { return this.netCashReceived; }
        }
    }
}
