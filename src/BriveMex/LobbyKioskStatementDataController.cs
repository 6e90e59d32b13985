/*
 * Fills the kiosk lobby statement pop-up with seven rows of daily statement figures. It uses one
 * of two parallel UI sets: the Seamless set (dataContainer, targetCloneRowData, targetHeader) when
 * the current game center is Seamless, and the cash set otherwise. Start picks the visible set and
 * points the scroll view at its container. Setup clears old rows and clones the template row once
 * per entry of the inherited statementList. ChangeLanguage relabels the header of the live set.
 * All three branch on the same Configuration.CurrentGameCenter test, so they agree on which set is
 * live, and SetCellData is their shared cell writer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using BriveMex;

namespace BriveMex
{
    /// <summary>
    /// Implements ILanguageManager through ChangeLanguage; statementList, read by Setup, is
    /// inherited from BaseStatementDataController.
    /// </summary>
    public class LobbyKioskStatementDataController : BaseStatementDataController, ILanguageManager
    {
        /// <summary>
        /// Its content is reassigned in Start, so the inspector value is replaced by whichever
        /// container is live.
        /// </summary>
        [Space(10)]
        [Header("Statement Pop Up")]
        [SerializeField] private ScrollRect statementScrollRect;

        //CASH
        [Header("Statement-CASH")]
        [SerializeField] private GameObject dataContainerCASH;
        /// <summary>
        /// Cash template row: Setup clones it once per entry and then deactivates it so only the
        /// clones stay visible.
        /// </summary>
        [SerializeField] private GameObject targetCloneRowDataCASH;
        /// <summary>
        /// Cash header whose Date, TotalBet, TotalWin, TotalWinLose and TotalGame cells
        /// ChangeLanguage relabels.
        /// </summary>
        [SerializeField] private GameObject targetHeaderCASH;

        //cams
        [Header("Statemnet-CAMS")]
        [SerializeField] private GameObject dataContainer;
        /// <summary>
        /// Seamless template row, cloned and then hidden by Setup in the same way as the cash
        /// template.
        /// </summary>
        [SerializeField] private GameObject targetCloneRowData;
        /// <summary>
        /// Seamless header whose Date, WinLose, Balance, Turnover, ValidTurnover and Settlement
        /// cells ChangeLanguage relabels.
        /// </summary>
        [SerializeField] private GameObject targetHeader;

        /// <summary>
        /// Indexed by LanguageData.localeCodeId, so it needs an element for every locale id that
        /// can arrive; a missing index throws IndexOutOfRangeException.
        /// </summary>
        [Header("Font Type")]
        public Font[] fontType;

        /// <summary>
        /// Applied only to cells whose value is below zero; zero and positive cells keep the
        /// template's text color.
        /// </summary>
        [SerializeField] private Color negativeCashValue = Color.red;

        /// <summary>
        /// Start enables the Seamless objects only for GameCenter.Seamless and the Cash objects for
        /// every other center, matching the test used by Setup and ChangeLanguage.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (Configuration.CurrentGameCenter != GameCenter.Seamless)
            {
                dataContainer.SetActive(false);
                dataContainerCASH.SetActive(true);

                targetCloneRowData.SetActive(false);
                targetCloneRowDataCASH.SetActive(true);

                targetHeader.SetActive(false);
                targetHeaderCASH.SetActive(true);

                // Pointing the ScrollRect at the live container makes scrolling move the visible
                // rows rather than the hidden set.
                statementScrollRect.content = dataContainerCASH.GetComponent<RectTransform>();
            }
            else
            {
                dataContainer.SetActive(true);
                dataContainerCASH.SetActive(false);

                targetCloneRowData.SetActive(true);
                targetCloneRowDataCASH.SetActive(false);

                targetHeader.SetActive(true);
                targetHeaderCASH.SetActive(false);

                statementScrollRect.content = dataContainer.GetComponent<RectTransform>();
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            // The locale id selects the font; the same font is passed to every header cell.
            int index = data.localeCodeId;
            if (Configuration.CurrentGameCenter == GameCenter.Seamless)
            {
                GameObject targetGo = targetHeader;
                SetCellData(targetGo, "Date", data.titleStatementDate, fontType[index]);
                SetCellData(targetGo, "WinLose", data.titleStatementWinOrLose2, fontType[index]);
                SetCellData(targetGo, "Balance", data.titleStatementBalance, fontType[index]);
                SetCellData(targetGo, "Turnover", data.titleStatementTurnover, fontType[index]);
                SetCellData(targetGo, "ValidTurnover", data.titleStatementValidTurnover, fontType[index]);
                SetCellData(targetGo, "Settlement", data.titleStatementSettlement, fontType[index]);
            }
            else
            {
                GameObject targetGo = targetHeaderCASH;
                SetCellData(targetGo, "Date", data.titleStatementDate, fontType[index]);
                SetCellData(targetGo, "TotalBet", data.titleStatementTotalBet, fontType[index]);
                SetCellData(targetGo, "TotalWin", data.titleStatementTotalWin, fontType[index]);
                SetCellData(targetGo, "TotalWinLose", data.titleStatementWinOrLose, fontType[index]);
                SetCellData(targetGo, "TotalGame", data.titleStatementTotalGames, fontType[index]);
            }
        }

        protected override void Setup()
        {
            // Child index 0 is never destroyed, so the first child of the container survives every
            // rebuild.
            if (dataContainer.transform.childCount > 1)
            {
                // Object.Destroy takes effect at the end of the frame, so childCount and the child
                // indices stay fixed inside this loop and every child from index 1 is visited.
                for (int i = 1; i < dataContainer.transform.childCount; i++)
                {
                    // Inactive children, such as a deactivated template, are kept. If the
                    // container itself is inactive, none of its children count as active in the
                    // hierarchy, so nothing is removed.
                    if (dataContainer.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        UnityEngine.Object.Destroy(dataContainer.transform.GetChild(i).gameObject);
                    }
                }
            }

            if (dataContainerCASH.transform.childCount > 1)
            {
                for (int i = 1; i < dataContainerCASH.transform.childCount; i++)
                {
                    if (dataContainerCASH.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        UnityEngine.Object.Destroy(dataContainerCASH.transform.GetChild(i).gameObject);
                    }
                }
            }


            // Exactly seven rows are built, reading statementList[0] to [6]. The list must hold at
            // least seven entries or indexing throws.
            for (int i = 0, loopMax = 7; i < loopMax; i++)
            {
                if (Configuration.CurrentGameCenter == GameCenter.Seamless)
                {
                    GameObject go = UnityEngine.Object.Instantiate(targetCloneRowData, dataContainer.transform);
                    // Activated explicitly because the template was deactivated at the end of the
                    // previous Setup, and a clone starts in the same state.
                    go.SetActive(true);

                    SetCellData(go, "Date", statementList[i].date);

                    // The format groups thousands and keeps two decimals. For example, 1234567.5
                    // becomes "1,234,567.50", 0 becomes "0.00" and -12.3 becomes "-12.30", which
                    // is also colored negative.
                    SetCellData(go, "Turnover", statementList[i].seamlessData.turnover.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.turnover < 0 ? true : false);
                    SetCellData(go, "ValidTurnover", statementList[i].seamlessData.validturnover.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.validturnover < 0 ? true : false);
                    SetCellData(go, "WinLose", statementList[i].seamlessData.winlose.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.winlose < 0 ? true : false);
                    SetCellData(go, "Settlement", statementList[i].seamlessData.settlement.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.settlement < 0 ? true : false);
                    SetCellData(go, "Balance", statementList[i].seamlessData.balance.ToString("###,###,###,##0.00"), null, statementList[i].seamlessData.balance < 0 ? true : false);


                    // Rows 0, 2, 4 and 6 get a white background, while odd rows keep the prefab's
                    // color. Each row must have a child named "_ImgBg".
                    if (i % 2 == 0)
                    {
                        Color grayColor = Color.white;
                        go.transform.Find("_ImgBg").GetComponent<Image>().color = grayColor;
                    }
                }
                else
                {
                    GameObject go = UnityEngine.Object.Instantiate(targetCloneRowDataCASH, dataContainerCASH.transform);
                    go.SetActive(true);

                    SetCellData(go, "Date", statementList[i].date);

                    // Cash amounts arrive as strings and are shown verbatim. double.Parse, using
                    // the current culture, only decides the color, and it throws FormatException
                    // on non-numeric text.
                    SetCellData(go, "TotalBet", statementList[i].cashData.betsAmount, null, double.Parse(statementList[i].cashData.betsAmount) < 0 ? true : false);
                    SetCellData(go, "TotalWin", statementList[i].cashData.winsAmount, null, double.Parse(statementList[i].cashData.winsAmount) < 0 ? true : false);
                    SetCellData(go, "TotalWinLose", statementList[i].cashData.winLose, null, double.Parse(statementList[i].cashData.winLose) < 0 ? true : false);
                    SetCellData(go, "TotalGame", statementList[i].cashData.totalGames.ToString(), null, statementList[i].cashData.totalGames < 0 ? true : false);


                    if (i % 2 == 0)
                    {
                        Color grayColor = Color.white;
                        go.transform.Find("_ImgBg").GetComponent<Image>().color = grayColor;
                    }
                }

            }

            // Both templates are hidden after cloning, so only clones show and the next Setup's
            // active-only destroy pass leaves the templates alone.
            targetCloneRowData.SetActive(false);
            targetCloneRowDataCASH.SetActive(false);
        }

        /// <summary>
        /// transform.Find looks up a direct child by name or by slash path. A missing cell returns
        /// null, and the GetComponent call then throws. A null font keeps the cell's current font.
        /// The color is only ever set to negativeCashValue, never reset, which works because every
        /// row is a fresh clone.
        /// </summary>
        void SetCellData(GameObject rowData, string cellName, string value, Font font = null, bool isNegativeValue = false)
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
