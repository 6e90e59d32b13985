/*
 * Shows a statement table that stays hidden behind a loading bar until it is revealed.
 * PopuplateStatement stores a list, and ShowStatement(true), which LobbyTopManager calls when the
 * statement popup opens, shows the rows and copies each entry's fields into the row's text
 * children. Start calls ShowStatement(false) to hide the rows and show the loading bar, then
 * registers for language changes so ChangeLanguage can set the column headings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;

public class LobbyStatementManager : MonoBehaviour, ILanguageManager
{
	public GameObject loadingBar;
	public GameObject[] textStatementContent;
	public GameObject titleDate;
	public GameObject titleBet;
	public GameObject titleWin;
	public GameObject titleWinOrLose;
	public GameObject titleTotalGames;

	/// <summary>
	/// Stays null until PopuplateStatement runs; ShowStatement then fills rows from it.
	/// </summary>
	private List<StatementData> statementDataList;

	void Start()
	{
		ShowStatement(false);

		LanguageManager.Register(this);
	}

	/// <summary>
	/// Only stores the reference; nothing on screen changes until ShowStatement is called again.
	/// </summary>
	public void PopuplateStatement (List<StatementData> statementDataList)
	{
		this.statementDataList = statementDataList;
	}
										
	/// <summary>
	/// With true, rows move to y 0 and show and the loading bar hides; with false, rows drop to y
	/// -3.5 and hide and the loading bar shows.
	/// </summary>
	public void ShowStatement(bool condition = true)
	{
		loadingBar.SetActive(!condition);
		// Each row has its position and active state set before the data check. List entries
		// beyond the number of rows are never drawn. Each row needs children named TextDate,
		// TextBet, TextWin, TextWinOrLose and TextTotalGames, or Find returns null and the write
		// throws.
		for (int i = 0; i < textStatementContent.Length; i++)
		{
			if (condition)
			{
				textStatementContent[i].transform.localPosition = new Vector3(0, 0, -0.62f);
			}
			else
			{
				textStatementContent[i].transform.localPosition = new Vector3(0, -3.5f, -0.62f);
			}

			textStatementContent[i].SetActive(condition);
			// With no data yet, or no entry for this row, rows are only shown or hidden and keep their previous text.
			if (statementDataList == null || i >= statementDataList.Count)
				continue;
			// Row i reads statementDataList[i].
			textStatementContent[i].gameObject.transform.Find("TextDate").GetComponent<EasyFontTextMesh>().Text = statementDataList[i].Date;
			textStatementContent[i].gameObject.transform.Find("TextBet").GetComponent<EasyFontTextMesh>().Text = statementDataList[i].BetsAmount;
			textStatementContent[i].gameObject.transform.Find("TextWin").GetComponent<EasyFontTextMesh>().Text = statementDataList[i].WinsAmount;
			textStatementContent[i].gameObject.transform.Find("TextWinOrLose").GetComponent<EasyFontTextMesh>().Text = statementDataList[i].WinLose;
			// TotalGames is the only field turned into text here; the other four are assigned as
			// they are.
			textStatementContent[i].gameObject.transform.Find("TextTotalGames").GetComponent<EasyFontTextMesh>().Text = statementDataList[i].TotalGames.ToString();
		}
	}

	/// <summary>
	/// A heading left unset in the Inspector is skipped, so any of the five may be missing.
	/// </summary>
	public void ChangeLanguage (LanguageData manager)
	{
		if (titleDate != null)
		{
			titleDate.GetComponent <EasyFontTextMesh>().Text = manager.titleStatementDate;
		}

		if (titleBet != null)
		{
			titleBet.GetComponent <EasyFontTextMesh>().Text = manager.titleStatementTotalBet;
		}

		if (titleWin != null)
		{
			titleWin.GetComponent <EasyFontTextMesh>().Text = manager.titleStatementTotalWin;
		}

		if (titleWinOrLose != null)
		{
			titleWinOrLose.GetComponent <EasyFontTextMesh>().Text = manager.titleStatementWinOrLose;
		}

		if (titleTotalGames != null)
		{
			titleTotalGames.GetComponent <EasyFontTextMesh>().Text = manager.titleStatementTotalGames;
		}
	}
}
