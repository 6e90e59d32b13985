/*
 * Fills this room's help pages for the current language. HelpContent, overriding the base help
 * manager, writes localized strings from LanguageData into EasyFontTextMesh titles and
 * descriptions. It also copies the base class's amount and jackpot rate strings into the paytable,
 * and sets tk2d title image sprites for Chinese or English. Almost every target is skipped when
 * its reference is null, so a page can leave out most of these objects. Fields used here without a
 * declaration, such as titleWild, closeButton and the payout arrays, come from HelpManagerV2.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Utils;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2400HelpManager : HelpManagerV2
    {
        /// <summary>
        /// Room-specific text objects beside the base class's, each filled from a LanguageData
        /// string in HelpContent and skipped when unassigned.
        /// </summary>
        public GameObject titleGamingTerm;
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;
        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;

        /// <summary>
        /// Image titles whose sprite is picked by locale from the two name tables below. The order
        /// is wild, mystery, free spin, scatter, jackpot, jackpot game, gaming terms, progressive
        /// and colossal.
        /// </summary>
        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleMysteryImg;
        public GameObject titleFreeSpinTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;
        public GameObject titleColossalTextImg;

        /// <summary>
        /// Sprite names by position. Both tables must keep the same order and length, since
        /// HelpContent reads fixed slots 0 to 9 from whichever matches the locale, with slot 9 for
        /// the close button.
        /// </summary>
        [Header("Font")]
        private string[] paytableTitlesLangCN = new string[] { "WILD_CN", "MYSTERY_CN", "FREE_SPIN_CN", "SCATTER_CN", "JACKPOT_CN"
        , "JACKPOT_GAME_CN", "GAMING_TERMS_CN", "PROGRESSIVE_CN", "COLOSSAL_CN", "continue_CN"};
        private string[] paytableTitlesLangEN = new string[] { "WILD", "MYSTERY", "FREE_SPIN", "SCATTER", "JACKPOT"
        , "JACKPOT_GAME", "GAMING_TERMS", "PROGRESSIVE", "COLOSSAL", "continue"};

        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            if (titleGamingTerm != null)
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;

            // Several strings come from LanguageData fields named for other rooms and are used as
            // they stand.
            if (titlePaytableWild != null)
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            if (titleExpandable != null)
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            if (descriptionExpandable != null)
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room900PTExpandableWildDesc;

            // Element 0 gets the scatter title and the rest get the free spins title, with the
            // null check applied only to elements after 0.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (i == 0)
                { titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen; }
                else
                {
                    if (titleFreeSpins[i] != null)
                        titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }
            if (titlePaytableFreeSpins != null)
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room2400FreeSpinDesc;

            if (titleJackpot != null)
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            if (titleJackpotDescription != null)
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room1700PTJackpotDesc;

            if (titleJackpotGame != null)
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            if (titleJackpotGameDescription != null)
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room2400PTJackpotGameDesc;


            if (titleTermAndCondition != null)
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            // Fills the base class's paytable jackpot block: progressive title and description,
            // the total bet label, then the four tier names.
            if (titlePaytableJackpotTitle != null)
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
            if (titlePaytableJackpotDescription != null)
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
            if (titlePaytableTotalBet != null)
                titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
            if (titlePaytableGrand != null)
                titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
            if (titlePaytableMajor != null)
                titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
            if (titlePaytableMinor != null)
                titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
            if (titlePaytableMini != null)
                titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;

            // Amount texts are copied slot for slot from paytableAmountTxtObjectBanana, so that
            // array needs at least as many entries as there are amount objects.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
            }

            // The loop count comes from the mini array alone. The grand, major, minor and mini
            // rows at index i all get the same rate string paytableRateofJackpot[i], so the other
            // three rows and the rate array need at least that many elements.
            for (int i = 0; i < miniPayOutRateObject.Length; i++)
            {
                if (grandPayOutRateObject[i] != null)
                    grandPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                if (majorPayOutRateObject[i] != null)
                    majorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                if (minorPayOutRateObject[i] != null)
                    minorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                if (miniPayOutRateObject[i] != null)
                    miniPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
            }

            // Only the Chinese locale switches to the CN sprite table, and every other locale
            // falls through to the English names.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                if (titleMysteryImg != null)
                    titleMysteryImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                if (titleFreeSpinTextImg != null)
                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                if (titleScatterTextImg != null)
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                if (titleJackpotTextImg != null)
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                if (titleJackpotGameTextImg != null)
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);
                if (titleGamingTermsTextImg != null)
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);
                if (titleProgresiveTextImg != null)
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);
                if (titleColossalTextImg != null)
                    titleColossalTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[8]);

                // Slot 9 holds the close button's art, also switched by locale.
                if (closeButton != null)
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[9]);
            }
            else
            {
                // Same slot order as the Chinese branch above, reading the English table.
                if (titleWildTextImg != null)
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                if (titleMysteryImg != null)
                    titleMysteryImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                if (titleFreeSpinTextImg != null)
                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                if (titleScatterTextImg != null)
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                if (titleJackpotTextImg != null)
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                if (titleJackpotGameTextImg != null)
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[5]);
                if (titleGamingTermsTextImg != null)
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[6]);
                if (titleProgresiveTextImg != null)
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[7]);
                if (titleColossalTextImg != null)
                    titleColossalTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[8]);

                if (closeButton != null)
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[9]);
            }
        }
    }
}
