/*
 * Builds the mobile lobby statement list for one of three game centers: Cash, Seamless or
 * VietProj. Start instantiates the prefab chosen by the inherited currentGameCenter and moves it
 * to the front of its siblings. It then caches that prefab's Content/Data container and the
 * RowData and divider templates inside it, and hides both templates. Setup destroys previously
 * generated active children and builds seven rows from statementList with a divider between
 * consecutive rows. Setup depends on the references Start caches, so Start must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

using BriveMex;

namespace BriveMex
{
    public class LobbyMobileStatementDataController : BaseStatementDataController
    {
        [Space(10)]
        [Header("Statement Pop Up")]
        [SerializeField] private ScrollRect statementScrollRect; 

        [Space(5)]
        [Header("Statement Parent Prefab")]
        [SerializeField] private GameObject statementParentPrefabCash;
        /// <summary>
        /// Each prefab must contain Content/Data holding children named RowData and divider,
        /// because Start looks them up by those paths.
        /// </summary>
        [SerializeField] private GameObject statementParentPrefabSeamless;
        [SerializeField] private GameObject statementParentPrefabVietProj;
        /// <summary>
        /// Parent under which the chosen prefab is instantiated.
        /// </summary>
        [SerializeField] private RectTransform statementParentContainer;

        /// <summary>
        /// Instance of the chosen prefab; assigned only by Start's switch.
        /// </summary>
        private RectTransform statementParent;
        private RectTransform statementDataParent;
        /// <summary>
        /// Template row cloned by Setup and hidden again after every build.
        /// </summary>
        private RectTransform statementRowData;
        /// <summary>
        /// Template separator cloned between rows.
        /// </summary>
        private RectTransform statementDivider;

        [SerializeField] private Color negativeCashValue = Color.red;

        protected override void Start()
        {
            base.Start();

            switch (currentGameCenter)
            {
                case GameCenter.Cash:
                    // Only the Cash, Seamless and VietProj cases assign statementParent, and the
                    // lines after the switch need one of them to have run.
                    statementParent = GameObject.Instantiate(statementParentPrefabCash, statementParentContainer.transform).GetComponent<RectTransform>();
                    break;
                case GameCenter.Seamless:
                    statementParent = GameObject.Instantiate(statementParentPrefabSeamless, statementParentContainer.transform).GetComponent<RectTransform>();
                    break;
                case GameCenter.VietProj:
                    statementParent = GameObject.Instantiate(statementParentPrefabVietProj, statementParentContainer.transform).GetComponent<RectTransform>();
                    break;
                default:
                    break;
            }

            // Becoming the first sibling places the new list before any existing children of the
            // container in the hierarchy order.
            statementParent.SetAsFirstSibling();
            statementDataParent = statementParent.Find("Content/Data").GetComponent<RectTransform>();
            statementRowData = statementDataParent.Find("RowData").GetComponent<RectTransform>();
            statementDivider = statementDataParent.Find("divider").GetComponent<RectTransform>();


            // Hiding both templates keeps them out of view and leaves them inactive, so Setup's
            // destroy pass keeps them.
            if (statementRowData != null)
                statementRowData.gameObject.SetActive(false);
            if (statementDivider != null)
                statementDivider.gameObject.SetActive(false);
        }

        protected override void Setup()
        {
            // Child index 0 is never destroyed. Because Destroy is deferred to the end of the
            // frame, the count and indices stay fixed while the loop runs.
            if (statementDataParent.transform.childCount > 1)
            {
                for (int i = 1; i < statementDataParent.transform.childCount; i++)
                {
                    // Active rows and dividers from the last build are removed, while the inactive
                    // templates are kept.
                    if (statementDataParent.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        GameObject.Destroy(statementDataParent.transform.GetChild(i).gameObject);
                    }
                }
            }

            // Rows come from statementList[0] to [6], so the list must hold at least seven
            // entries.
            int loopMax = 7;
            for (int i = 0; i < loopMax; i++)
            {
                RectTransform clone = GameObject.Instantiate(statementRowData, statementDataParent.transform);
                clone.gameObject.SetActive(true);
                // Resetting position and scale after parenting keeps each clone from inheriting an
                // offset or scale under the Data container.
                clone.localPosition = Vector3.zero;
                clone.localScale = Vector3.one;
                switch (currentGameCenter)
                {
                    case GameCenter.Cash:
                        SetCellData(clone, "Date/txt", statementList[i].date);
                        // Cash amounts are shown as received. double.Parse only picks the color
                        // and throws FormatException on non-numeric text.
                        SetCellData(clone, "TotalBet/txt", statementList[i].cashData.betsAmount, null, double.Parse(statementList[i].cashData.betsAmount) < 0 ? true : false);
                        SetCellData(clone, "TotalWin/txt", statementList[i].cashData.winsAmount, null, double.Parse(statementList[i].cashData.winsAmount) < 0 ? true : false);
                        SetCellData(clone, "TotalWinLose/txt", statementList[i].cashData.winLose, null, double.Parse(statementList[i].cashData.winLose) < 0 ? true : false);
                        SetCellData(clone, "TotalGame/txt", statementList[i].cashData.totalGames.ToString(), null, statementList[i].cashData.totalGames < 0 ? true : false);
                        break;
                    case GameCenter.Seamless:
                        SetCellData(clone, "Date/txt", statementList[i].date);
                        // Doubles are formatted with grouping and two decimals; for example, -1500
                        // becomes "-1,500.00" and is colored negative.
                        SetCellData(clone, "Turnover/txt", statementList[i].seamlessData.turnover.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.turnover < 0 ? true : false);
                        SetCellData(clone, "ValidTurnover/txt", statementList[i].seamlessData.validturnover.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.validturnover < 0 ? true : false);
                        SetCellData(clone, "WinLose/txt", statementList[i].seamlessData.winlose.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.winlose < 0 ? true : false);
                        SetCellData(clone, "Settlement/txt", statementList[i].seamlessData.settlement.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.settlement < 0 ? true : false);
                        SetCellData(clone, "Balance/txt", statementList[i].seamlessData.balance.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.balance < 0 ? true : false);
                        break;
                    case GameCenter.VietProj:
                        SetCellData(clone, "Date/txt", statementList[i].date);
                        // VietProj shows receive and send amounts plus turnover, valid turnover
                        // and win/lose, each formatted and colored like the Seamless fields.
                        SetCellData(clone, "ReceiveAmount/txt", statementList[i].vietProjData.receiveAmount.ToString("###,###,###,##0.00"), null, statementList[i].vietProjData.receiveAmount < 0 ? true : false);
                        SetCellData(clone, "SendAmount/txt", statementList[i].vietProjData.sendAmount.ToString("###,###,###,##0.00"), null, statementList[i].vietProjData.sendAmount < 0 ? true : false);
                        SetCellData(clone, "Turnover/txt", statementList[i].vietProjData.turnover.ToString("###,###,###,##0.00"), null, statementList[i].vietProjData.turnover < 0 ? true : false);
                        SetCellData(clone, "ValidTurnover/txt", statementList[i].vietProjData.validturnover.ToString("###,###,###,##0.00"), null, statementList[i].vietProjData.validturnover < 0 ? true : false);
                        SetCellData(clone, "WinLose/txt", statementList[i].vietProjData.winLose.ToString("###,###,###,##0.00"), null, statementList[i].vietProjData.winLose < 0 ? true : false);
                        break;
                    default:
                        break;
                }

                // The condition i < 6 gives six dividers for seven rows, interleaved in sibling
                // order: row0, divider, row1 and so on up to row6.
                if (i < loopMax - 1 && statementDivider != null)
                {
                    RectTransform divider = GameObject.Instantiate(statementDivider, statementDataParent.transform);
                    divider.gameObject.SetActive(true);
                }
            }

            // Re-hides the templates after cloning so only the generated children stay visible.
            if (statementRowData != null)
                statementRowData.gameObject.SetActive(false);
            if (statementDivider != null)
                statementDivider.gameObject.SetActive(false);
        }

        /// <summary>
        /// The cell paths here, such as "Date/txt", reach a Text child one level below the named
        /// cell. A null font leaves the font unchanged, and the negative color is only applied,
        /// never cleared.
        /// </summary>
        void SetCellData(RectTransform rowData, string cellName, string value, Font font = null, bool isNegativeValue = false)
        {
            Transform targetCell = rowData.transform.Find(cellName);
            targetCell.GetComponent<Text>().text = value;
            if (font != null)
            {
                targetCell.GetComponent<Text>().font = font;
            }

            if (isNegativeValue)
            {
                targetCell.GetComponent<Text>().color = negativeCashValue;
            }
        }
    }
}
