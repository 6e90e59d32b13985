/*
 * Fills a slot room's help and paytable panel with localised text and slides the panel on and off
 * screen. HelpContent copies strings from a LanguageData into the EasyFontTextMesh of each
 * assigned label. It uses labels declared here together with ones inherited from HelpManagerV1,
 * and fills the paytable amount rows and jackpot rate rows from inherited string arrays. It ends
 * by calling SetFontType, which switches the title image sprites between a CN set and an EN set. A
 * label whose inspector slot is empty, or an empty slot in an array, is skipped, so a scene only
 * needs to wire the labels it uses. Show moves the whole panel with a tween.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Room 1900 Help manager (extends HelpManagerV1 with Room1900-specific UI elements)
    /// </summary>
    public class Room1900HelpManager : HelpManagerV1
    {
        // ==========================================
        // ROOM 1900 SPECIFIC UI ELEMENTS
        // ==========================================
        
        public GameObject titleGamingTerm;
        
        /// <summary>
        /// Filled from data.room600PTExpandableWild and data.room1000PTExpandableWildDesc in
        /// HelpContent.
        /// </summary>
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;
        
        public GameObject doorTitle;
        public GameObject doorDescription;
        
        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        
        public GameObject scatterWildDesc;
        public GameObject scatterExtraDesc;
        public GameObject titleScatter;
        
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
		/// <summary>
		/// HelpContent gives this label data.way1024.
		/// </summary>
		public GameObject way243Txt;
		
        public GameObject stickyWildTitle;
        public GameObject stickyWildDescription;
        
        /// <summary>
        /// Filled in matching order from data.room1300Scatter2 through data.room1300Scatter5.
        /// </summary>
        [Header("Scatter Multiplier Desc")]
        public GameObject scatter2;
        public GameObject scatter3;
        public GameObject scatter4;
        public GameObject scatter5;

        /// <summary>
        /// Filled near the end of HelpContent, mostly from the room1500 and room1700 wild and
        /// payline fields, with wild2xDescription taking data.room1900WildMultiplierDesc.
        /// </summary>
        [Header("Terms and conditions")]
        public GameObject paylineTCDescription;
        public GameObject wild2xDescription;
        public GameObject wild2xReelDesc;
        public GameObject wildNoteDesc;
        public GameObject titleWildMultiplier;
    
        [Header("Font")]
        public Font[] fonts;

        /// <summary>
        /// These objects carry a tk2dSprite whose sprite changes, not text. SetFontType maps them,
        /// in the order listed here, to indices 0 through 7 of both title name arrays below.
        /// </summary>
        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleWildWinMultiplierTextImg;
        public GameObject titleFreeSpinTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;

        /// <summary>
        /// These are sprite names used when the locale is CN. Their index order must match the
        /// eight title image fields as SetFontType reads them, and the EN array must keep the same
        /// order. Reordering either array shows the wrong title image.
        /// </summary>
        private string[] paytableTitlesLangCN = { "WILD_CN", "WILD_WIN_MULTIPLIER_CN", "FREE_SPIN_CN", "SCATTER_CN", "JACKPOT_CN", "JACKPOT_GAME_CN", "GAMING_TERMS_CN", "PROGRESSIVE_CN" };
        /// <summary>
        /// These names are used for every locale other than CN.
        /// </summary>
        private string[] paytableTitlesLangEN = { "WILD", "WILD_WIN_MULTIPLIER", "FREE_SPIN", "SCATTER", "JACKPOT", "JACKPOT_GAME", "GAMING_TERMS", "PROGRESSIVE" };

        /// <summary>
        /// This override does not call base.HelpContent, so every label it should set has to be
        /// handled here. Each assigned label must carry an EasyFontTextMesh, because only the
        /// GameObject reference is null-checked. GetComponent returns null when the component is
        /// missing, and setting Text on that null then throws.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            // ===== ROOM 1900 SPECIFIC CONTENT =====

            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }

            if (way243Txt != null)
            {
                way243Txt.GetComponent<EasyFontTextMesh>().Text = data.way1024;
            }

            if (titleGamingTerm != null)
            {
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            }

            if (scatterWildDesc != null)
            {
                scatterWildDesc.GetComponent<EasyFontTextMesh>().Text = data.room600PTScatterWildDesc;
            }

            if (scatterExtraDesc != null)
            {
                scatterExtraDesc.GetComponent<EasyFontTextMesh>().Text = data.room600PTPlusScatterDesc;
            }
            
            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            }

            if (titleExpandable != null)
            {
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            }

            if (descriptionExpandable != null)
            {
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room1000PTExpandableWildDesc;
            }

            if (doorTitle != null)
            {
                doorTitle.GetComponent<EasyFontTextMesh>().Text = data.room600PTMysteriousFortune;
            }

            if (doorDescription != null)
            {
                doorDescription.GetComponent<EasyFontTextMesh>().Text = data.room600PTMysteriousFortuneDesc;
            }

            // Room 1900's modified scatter title language
            if (titleScatter != null)
            {
                titleScatter.GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen;
            }
            
            if (scatter2 != null)
            {
                scatter2.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter2;
            }

            if (scatter3 != null)
            {
                scatter3.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter3;
            }

            if (scatter4 != null)
            {
                scatter4.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter4;
            }

            if (scatter5 != null)
            {
                scatter5.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter5;
            }

            // Every free spin title in the inherited array gets the same string. A null slot is
            // skipped and the loop carries on to the next one.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }

            if (titlePaytableFreeSpins != null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room1900FreeSpinDesc;
            }

            if (titleJackpot != null)
            {
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }

            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room1700PTJackpotDesc;
            }

            if (titleJackpotGame != null)
            {
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            }

            if (titleJackpotGameDescription != null)
            {
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room1900PTJackpotGameDesc;
            }

            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            if (titlePaytableJackpotTitle != null)
            {
                // Room 1900's modified jackpot title language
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

            // Each amount label takes the string at the same index of
            // paytableAmountTxtObjectBanana, so that array must be at least as long as the label
            // array. For example, four labels read indices 0 to 3.
            for (int i=0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }

            // Row i of the grand, major, minor and mini rate labels all get the same string,
            // paytableRateofJackpot[i]. The loop bound comes only from the mini array, so the
            // other three label arrays and the rate array must each hold at least that many
            // entries. For example, five mini labels read indices 0 to 4 of all five arrays.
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

            if (titleWinline != null)
            {
                titleWinline.GetComponent<EasyFontTextMesh>().Text = data.titleWinline;
            }
            
            if (titleWinlineDescription != null)
            {
                titleWinlineDescription.GetComponent<EasyFontTextMesh>().Text = data.titleWinlineDescription;
            }

            if (stickyWildTitle != null)
            {
                stickyWildTitle.GetComponent<EasyFontTextMesh>().Text = data.room1000WildReelTitle;
            }

            if (stickyWildDescription != null)
            {
                stickyWildDescription.GetComponent<EasyFontTextMesh>().Text = data.room1000WildReelDescription;
            }


            if (paylineTCDescription != null)
            {
                paylineTCDescription.GetComponent<EasyFontTextMesh>().Text = data.room1500PaylineTCDescription;
            }

            if (wild2xDescription != null)
            {
                wild2xDescription.GetComponent<EasyFontTextMesh>().Text = data.room1900WildMultiplierDesc;
            }

            if (wild2xReelDesc != null)
            {
                wild2xReelDesc.GetComponent<EasyFontTextMesh>().Text = data.room1700Wild2xReelDesc;
            }

            if (wildNoteDesc != null)
            {
                wildNoteDesc.GetComponent<EasyFontTextMesh>().Text = data.room1700WildMultiplierNote;
            }

            if (titleWildMultiplier != null)
            {
                titleWildMultiplier.GetComponent<EasyFontTextMesh>().Text = data.room1700WildMultiplierTitle;
            }
            // This runs last so the title images change language in the same call as the texts. It
            // reads only data.localeCode.
            SetFontType(data);

        }
        
        /// <summary>
        /// Set the title text images of the help labels for the current language
        /// </summary>
        /// <param name="data">Language data</param>
        void SetFontType(LanguageData data)
        {
            // Only LocaleCode.CN selects the CN names. Every other locale, not just EN, takes the
            // else branch.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                {
                    // SetSprite looks the name up in the sprite's current tk2d collection, so each
                    // name in both arrays must exist in the collection used by these title
                    // objects.
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }
                if (titleWildWinMultiplierTextImg != null)
                {
                    titleWildWinMultiplierTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                }
                if (titleFreeSpinTextImg != null)
                {
                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                }
                if (titleScatterTextImg != null)
                {
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                }
                if (titleJackpotTextImg != null)
                {
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                }
                if (titleJackpotGameTextImg != null)
                {
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);
                }
                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);
                }
                if (titleProgresiveTextImg != null)
                {
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);
                }
            }
            else
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }
                if (titleWildWinMultiplierTextImg != null)
                {
                    titleWildWinMultiplierTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                }
                if (titleFreeSpinTextImg != null)
                {
                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                }
                if (titleScatterTextImg != null)
                {
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                }
                if (titleJackpotTextImg != null)
                {
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                }
                if (titleJackpotGameTextImg != null)
                {
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[5]);
                }
                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[6]);
                }
                if (titleProgresiveTextImg != null)
                {
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[7]);
                }
            }
        }

        /// <summary>
        /// LeanTween.move sets the world position. Showing puts the panel at (0, 0, -3.2) and
        /// hiding puts it 3.5 units higher at (0, 3.5, -3.2), over 0.25 seconds. The easeOutBack
        /// curve overshoots the target slightly before it settles.
        /// </summary>
        public override void Show(bool isShow = true)
        {
            LeanTween.move(this.gameObject, new Vector3(0, isShow ? 0 : 3.5f, -3.2f), 0.25f).setEase(LeanTweenType.easeOutBack);
        }
    }
}
