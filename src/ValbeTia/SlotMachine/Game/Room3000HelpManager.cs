/*
 * Fills the help and paytable screen for this room from a LanguageData object. Text meshes get
 * their strings from fields of data, and title images get a tk2dSprite name picked by locale from
 * one of two parallel name tables. Each assignment is skipped when its target object is null, so a
 * missing reference leaves that element as it was. CN selects the Chinese table and every other
 * locale the English one. Awake sets the panel's showPositionY before the base setup runs.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3000HelpManager : HelpManagerV2
	{
		/// <summary>
		/// Text mesh objects that HelpContent fills with localized strings from LanguageData.
		/// </summary>
		public GameObject titleGamingTerm;
		public GameObject titleExpandable;
		public GameObject descriptionExpandable;
		public GameObject titleJackpot;
		public GameObject titleJackpotDescription;
		public GameObject titleJackpotGame;
		public GameObject titleJackpotGameDescription;
		public GameObject bonusGame;
		public GameObject titlePaytableWildDescription;
		public GameObject[] scatterDescription;

		[Header("Title Text Images")]
		public GameObject titleWildTextImg;
        public GameObject titleBonusImg;
        public GameObject titleFreeSpinTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;
        public GameObject retriggerDescription;
        public GameObject titleExpandingWildTextImg;

		/// <summary>
		/// totalbet and totalfreespin are walked with the same index, so totalfreespin needs at
		/// least as many entries as totalbet.
		/// </summary>
		public GameObject[] totalbet;
		public GameObject[] totalfreespin;

		[Header("Font")]
		private string[] paytableTitlesLangCN = new string[]
		{
			"WILD_CN",
			"BONUS_CN",
			"FREE_SPIN_CN",
			"SCATTER_CN",
			"JACKPOT_CN",
			"JACKPOTGAME_CN",
			"GAMINGTERMS_CN",
			"PROGRESSIVEJACKPOT_CN",
			"GAME_CN",
			"EXPENDINGWILD_CN",
			"continue_CN",
			"FREESPIN_CN",
			"TOTALBET_CN"
		};

		/// <summary>
		/// English sprite names, in the same order as the Chinese table.
		/// </summary>
		private string[] paytableTitlesLangEN = new string[]
		{ 
			"WILD",
			"BONUS",
			"FREE_SPIN",
			"SCATTER",
			"JACKPOT",
			"JACKPOTGAME",
			"GAMINGTERMS",
			"PROGRESSIVEJACKPOT",
			"GAME",
			"EXPENDINGWILD",
			"continue",
			"FREESPIN",
			"TOTALBET"
		};

		public override void HelpContent(LanguageData data)
		{
			// Each line below writes one LanguageData string into the object's EasyFontTextMesh,
			// and only when the object is set.
			if (titleWild != null) titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
			if (titleGamingTerm != null) titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
			if (titlePaytableWild != null)
				titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room2800PTWild;
			if (titlePaytableWildDescription != null) titlePaytableWildDescription.GetComponent<EasyFontTextMesh>().Text = data.room2600FreeSpinDesc;
			if (titleExpandable != null) titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room2600WildReelDescription;
			if (descriptionExpandable != null) descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room3000PTExpandableWildDesc;
			// Both scatterDescription slots are read directly, so the array needs at least two
			// entries even when they hold null.
			if (scatterDescription[0] != null)
				scatterDescription[0].GetComponent<EasyFontTextMesh>().Text = data.room3000FreeSpinDesc;
			if (scatterDescription[1] != null) scatterDescription[1].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
			if (titlePaytableFreeSpins != null) titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room2600ScatterDesc;
			if (retriggerDescription != null) retriggerDescription.GetComponent<EasyFontTextMesh>().Text = data.room2300RetriDesc;
			if (titleJackpot != null) titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
			if (titleJackpotDescription != null) titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room3000PTJackpotDesc;
			if (titleJackpotGame != null) titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
			if (titleJackpotGameDescription != null) titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room3000PTJackpotGameDesc;
			if (titleTermAndCondition != null)
				titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;

			if (titlePaytableJackpotTitle != null)
				titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text =
					data.titleProgressiveJackpotTitleFrozen;

			if (titlePaytableJackpotDescription != null)
				titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text =
					data.titleProgressiveJackpotDescriptionFrozen;

			if (titlePaytableTotalBet != null) titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
			if (titlePaytableGrand != null)
				titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
			if (titlePaytableMajor != null)
				titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
			if (titlePaytableMinor != null)
				titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
			if (titlePaytableMini != null)
				titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;
			// Amount labels take their text from paytableAmountTxtObjectBanana by position, so
			// that array needs an entry for every label.
			for (int i = 0; i < paytableAmountTxtObject.Length; i++)
			{
				if (paytableAmountTxtObject[i] != null)
					paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
			}

			// The loop runs to miniPayOutRateObject's length but also indexes the grand, major and
			// minor arrays and paytableRateofJackpot, so each needs at least that many entries.
			// All four tiers get the same rate text for a given row.
			for (int a = 0; a < miniPayOutRateObject.Length; a++)
			{
				if (grandPayOutRateObject[a] != null) grandPayOutRateObject[a].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[a];
				if (majorPayOutRateObject[a] != null) majorPayOutRateObject[a].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[a];
				if (minorPayOutRateObject[a] != null) minorPayOutRateObject[a].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[a];
				if (miniPayOutRateObject[a] != null) miniPayOutRateObject[a].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[a];
			}
			
			// The locale decides which table the sprite names come from; only CN picks Chinese,
			// and anything else falls to English.
			if (data.localeCode == LocaleCode.CN)
			{
				// Chinese
				if ( titleWildTextImg != null )
				{
					// SetSprite takes the name from the Chinese table; the English branch below
					// sets the same objects from the same indexes.
					titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
				}
				if ( titleBonusImg != null )
				{
					titleBonusImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
				}
				if ( titleFreeSpinTextImg != null )
				{
					titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
				}
				if ( titleScatterTextImg != null )
				{
					titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
				}
				if ( titleJackpotTextImg != null )
				{
					titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
				}
				if ( titleJackpotGameTextImg != null )
				{
					titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);
				}
				if ( titleGamingTermsTextImg != null )
				{
					titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);
				}
				if ( titleProgresiveTextImg != null )
				{
					titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);
				}
				if ( bonusGame != null )
				{
					// bonusGame uses index 1, the same name as titleBonusImg.
					bonusGame.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangCN [1] );
				}
				if ( titleExpandingWildTextImg != null )
				{
					titleExpandingWildTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangCN [9] );
				}
				if ( closeButton != null )
				{
					closeButton.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangCN [10] );
				}
				// Bet and free-spin labels share one loop, and totalbet's length bounds it.
				for ( int i = 0; i < totalbet.Length; i++ )
				{
					if ( totalbet [ i ] != null )
					{
						totalbet [i].GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[12]);
					}
					if ( totalfreespin [ i ] != null )
					{
						totalfreespin [i].GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[11]);
					}
				}
			}
			else
			{
				//English
				if ( titleWildTextImg != null )
				{
					titleWildTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 0 ] );
				}
				if ( titleBonusImg != null )
				{
					titleBonusImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 1 ] );
				}
				if ( titleFreeSpinTextImg != null )
				{
					titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 2 ] );
				}
				if ( titleScatterTextImg != null )
				{
					titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 3 ] );
				}
				if ( titleJackpotTextImg != null )
				{
					titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 4 ] );
				}
				if ( titleJackpotGameTextImg != null )
				{
					titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 5 ] );
				}
				if ( titleGamingTermsTextImg != null )
				{
					titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 6 ] );
				}
				if ( titleProgresiveTextImg != null )
				{
					titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [ 7 ] );
				}
				if ( bonusGame != null )
				{
					bonusGame.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [1] );
				}
				if ( titleExpandingWildTextImg != null )
				{
					titleExpandingWildTextImg.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [9] );
				}
				if ( closeButton != null )
				{
					closeButton.GetComponent<tk2dSprite>().SetSprite ( paytableTitlesLangEN [10] );
				}
				for ( int i = 0; i < totalbet.Length; i++ )
				{
					if (totalbet[i] != null)
					{
						totalbet[i].GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[12]);
					}
					if (totalfreespin[i] != null)
					{
						totalfreespin[i].GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[11]);
					}
				}
			}
		}

		protected override void Awake ()
		{
			// Assigned before base.Awake so the value is already in place when the base setup
			// runs.
			showPositionY = -0.1f;
			base.Awake();
		}
	}
}
