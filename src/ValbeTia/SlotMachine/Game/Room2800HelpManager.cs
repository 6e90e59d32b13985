/*
 * Fills this room's help panel from LanguageData. Text meshes get the localized strings, and tk2d
 * title images switch between sprite names with and without the _CN suffix by locale. Every single
 * object is null-checked, so an unassigned reference is simply skipped, and Show slides the whole
 * panel in or out.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;


namespace ValbeTia.SlotMachine.Game
{
	public class Room2800HelpManager:HelpManagerV1
	{
        /// <summary>
        /// Text targets filled by HelpContent, and any of them may be left unassigned.
        /// </summary>
        public GameObject titleGamingTerm, titleAny, wildDesc, scatterDesc;

        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleWildImg;
        public GameObject titleScatterImg;
        /// <summary>
        /// Every non-null entry gets the same bet-value sprite. The array itself must not be null,
        /// because the foreach over it is not guarded.
        /// </summary>
        public GameObject[] titleBetValueImg;
        public GameObject titleGamingTermsTextImg;

		[Header("Font")]
		private string[] paytableTitlesLangCN = new string[] {"WILD_CN",   "WILD_WIN_CN",   "SCATTER_CN",   "BET_VALUE_CN",   "GAMING_TERMS_CN"};
		private string[] paytableTitlesLangEN = new string[] {"WILD",      "WILD_WIN",      "SCATTER",      "BET_VALUE",      "GAMING_TERMS"};

		public Room2800HelpManager():base()
		{

		}

		/// <summary>
		/// The text assignments come first and don't depend on the locale branch below.
		/// </summary>
		public override void HelpContent (ValbeTia.Utils.LanguageData data)
		{
			if (titleWild != null) 
			{
				titleWild.GetComponent<EasyFontTextMesh> ().Text = data.room1700WildMultiplierTitle;
			}


            if (titleAny != null )
            {
                titleAny.GetComponent<EasyFontTextMesh>().Text = data.room2500PTSymbol;
            }

			if (titleGamingTerm != null )
			{
				titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
			}
            if (titlePaytableWild != null )
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room2800PTWild;
            }

            // titleWild, titlePaytableWild and titleTermAndCondition are base-class fields. The
            // ones declared in this class are titleAny, titleGamingTerm, wildDesc and scatterDesc.
            if (titleTermAndCondition != null )
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            if (wildDesc != null )
            {
                wildDesc.GetComponent<EasyFontTextMesh>().Text = data.room2800PTWildDesc1;
            }

            if (scatterDesc != null )
            {
                scatterDesc.GetComponent<EasyFontTextMesh>().Text = data.room2800FreeSpinDesc;
            }


            // Only LocaleCode.CN picks the _CN sprites, and any other locale falls through to the
            // EN names.
            if (data.localeCode == LocaleCode.CN)
			{
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }

                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }

                if (titleScatterImg != null)
                {
                    titleScatterImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                }

                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                }

                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                }

                foreach (GameObject go in titleBetValueImg)
                {
                    if (go != null)
                    {
                        go.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                    }
                }
            }
            else
			{
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }

                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }

                if (titleScatterImg != null)
                {
                    titleScatterImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                }

                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                }

                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                }

                foreach (GameObject go in titleBetValueImg)
                {
                    if (go != null)
                    {
                        go.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                    }
                }
            }
		}



		public override void Show (bool isShow = true)
		{

			// LeanTween.move sets the world position: shown at y -0.1 and hidden at y 3.5, with x
			// always 0 and z -3, over 0.25 s with a back-overshoot ease.
			LeanTween.move(this.gameObject, new Vector3(0, (isShow) ? -0.1f : 3.5f, -3f), 0.25f).setEase(LeanTweenType.easeOutBack);
			
		}
	
	}

}
