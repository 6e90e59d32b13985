/*
 * Fills the room's help and paytable screens with text from LanguageData and picks title sprites
 * by locale. Every target object is null-checked, so any reference left unassigned is skipped. The
 * jackpot rows take their amounts and rates from arrays held by the base class. Title sprites come
 * from two parallel 11-name tables, one for CN and one for every other locale.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room3200HelpManager : HelpManagerV2
	{
		/// <summary>
		/// Text objects filled by HelpContent; each may be left unassigned, because every write is
		/// null-checked.
		/// </summary>
		public GameObject titleGamingTerm;
		public GameObject wildDescription1;
		public GameObject wildDescription2;
		public GameObject freespinDescription;
		public GameObject jackpotDescription;
		public GameObject jackpotGameDescription;
		public GameObject bonusDescription;
		public GameObject bonusGameDescription;
		public GameObject mysteriousDescription;
		/// <summary>
		/// Title image objects whose tk2dSprite is swapped per locale in HelpContent.
		/// </summary>
		[Header("Title Text Images")]
		public GameObject titleWildTextImg;
		public GameObject titleScatterTextImg;
		public GameObject titleMysteriousTextImg;
		public GameObject titleJackpotTextImg;
		public GameObject titleJackpotGameTextImg;
		public GameObject titleBonusTextImg;
		public GameObject titleBonusGameTextImg;
		public GameObject titleGamingTermsTextImg;
		public GameObject titleProgresiveTextImg;
		public GameObject retriggerDescription;
		public GameObject titleExpandingWildTextImg;
		/// <summary>
		/// Every non-null entry receives the same data.titleTotalBet string.
		/// </summary>
		public GameObject[] totalbet;

		/// <summary>
		/// The order is fixed: index 0 is used for titleWildTextImg, 1 for titleScatterTextImg, and
		/// so on in field order to 9 for titleExpandingWildTextImg, with 10 for closeButton.
		/// </summary>
		[Header("Font")]
		private String[] paytableTitlesLangCN = new string[11]{"WILD_CN", "FREESPIN_CN", "MYSTERIOUS_CN", "JACKPOT_CN", "JACKPOTGAME_CN", "BONUS_CN", "BONUSGAME_CN", "GAMINGTERMS_CN","PROGRESSIVEJACKPOT_CN","GAME_CN","continue_CN"};
		/// <summary>
		/// Must keep the same length and order as the CN table, since both are read by the same
		/// indices 0 to 10.
		/// </summary>
		private String[] paytableTitlesLangEN = new string[11]{"WILD","FREESPIN","MYSTERIOUS","JACKPOT","JACKPOTGAME","BONUS","BONUSGAME","GAMINGTERMS","PROGRESSIVEJACKPOT","GAME","continue"};



		/// <summary>
		/// Writes plain text fields first, then the jackpot section, then the locale-dependent
		/// title sprites.
		/// </summary>
		public override void HelpContent (LanguageData data)
		{
			if (titleWild != null)
				titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
			if (titleGamingTerm != null)
				titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
			if (freespinDescription != null)
				freespinDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200FreeSpinDesc;
			if (jackpotDescription != null)
				jackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200JackpotDesc;
			if (jackpotGameDescription != null)
				jackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200JackpotGameDesc;
			if (bonusDescription != null)
				bonusDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200BonusDesc;
			if (bonusGameDescription != null)
				bonusGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200BonusGameDesc;
			if (wildDescription1 != null)
				wildDescription1.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
			if (wildDescription2 != null)
				wildDescription2.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
			if (mysteriousDescription != null)
				mysteriousDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200MysteryDesc;
			if (titleTermAndCondition != null)
				titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
			///////////////////////// NEW JACKPOT DISPLAY /////////////////////
			if (titlePaytableJackpotTitle != null)
			{
				// The paytable jackpot title and description take the "Frozen" variants of the
				// progressive-jackpot strings.
				titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
			}
			if (titlePaytableJackpotDescription != null)
			{
				titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
			}
			if (titlePaytableTotalBet != null)
			{
				titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
			}
			if (titlePaytableGrand != null)
			{
				titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;

			}
			if (titlePaytableMajor != null)
			{
				titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
			}
			if (titlePaytableMinor != null)
			{
				titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
			}
			if (titlePaytableMini != null)
			{
				titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;
			}

			//Adding langauge totla bet
			for (int i = 0; i < totalbet.Length; i++)
			{
				if (totalbet[i] != null)
				{
					totalbet[i].GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
				}
			}

			// Entry i takes paytableAmountTxtObjectFrozen[i], so that array must be at least as
			// long as paytableAmountTxtObject.
			for (int i = 0; i < paytableAmountTxtObject.Length; i++)
			{
				if (paytableAmountTxtObject[i] != null)
				{
					paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectFrozen[i];
				}
			}

			// The bound comes from the mini array, but the grand, major and minor arrays and
			// paytableRateofJackpot are read with the same i, so each must be at least that long.
			// All four tiers show the same rate string at each index.
			for (int i = 0; i < miniPayOutRateObject.Length; i++)
			{
				if (grandPayOutRateObject[i] != null)
				{

					grandPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
				}
				if (majorPayOutRateObject[i] != null)
				{

					majorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
				}
				if (minorPayOutRateObject[i] != null)
				{

					minorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
				}
				if (miniPayOutRateObject[i] != null)
				{

					miniPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
				}
			}
			///////////////////////////////////////////////////////////////////
			if (data.localeCode == LocaleCode.CN)
			{
				if (titleWildTextImg != null)
					titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
				if (titleScatterTextImg != null)
					titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
				if (titleMysteriousTextImg != null)
					titleMysteriousTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
				if (titleJackpotTextImg != null)
					titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
				if (titleJackpotGameTextImg != null)
					titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
				if (titleBonusTextImg != null)
					titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);
				if (titleBonusGameTextImg != null)
					titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);
				if (titleGamingTermsTextImg != null)
					titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);
				if (titleProgresiveTextImg != null)
					titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[8]);
				if (titleExpandingWildTextImg != null)
					titleExpandingWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[9]);
				if (closeButton != null)
					closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[10]);


			}
			else
			{
				if (titleWildTextImg != null)
					titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
				if (titleScatterTextImg != null)
					titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
				if (titleMysteriousTextImg != null)
					titleMysteriousTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
				if (titleJackpotTextImg != null)
					titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
				if (titleJackpotGameTextImg != null)
					titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
				if (titleBonusTextImg != null)
					titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[5]);
				if (titleBonusGameTextImg != null)
					titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[6]);
				if (titleGamingTermsTextImg != null)
					titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[7]);
				if (titleProgresiveTextImg != null)
					titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[8]);
				if (titleExpandingWildTextImg != null)
					titleExpandingWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[9]);
				if (closeButton != null)
					closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[10]);

			}


		}


		protected override void Awake()
		{
			// Set before base.Awake, so any use of showPositionY during base initialisation
			// already sees -0.1.
			showPositionY = -0.1f;
			base.Awake();
		}

	}
}
