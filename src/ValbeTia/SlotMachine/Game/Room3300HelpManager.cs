/*
 * Fills the room's help and paytable screens from a LanguageData object: text fields get localized
 * strings, and title images get sprites picked by locale. HelpContent first writes text into the
 * EasyFontTextMesh component of each assigned object. Several of these slots read keys belonging
 * to other rooms, such as room600, room2900 and room1500 entries. Next it copies the jackpot
 * amount and rate strings into their text arrays. Last, it chooses the Chinese or the English
 * sprite-name table and calls SetSprite on each title image, the close button and the golden wild
 * image. Any slot that is null is skipped, so a scene can leave unused slots unassigned.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Adds room-specific text slots, title images and golden-wild objects to HelpManagerV2, and
    /// overrides HelpContent to fill both its own slots and the inherited ones.
    /// </summary>
    public class Room3300HelpManager : HelpManagerV2
    {
        /// <summary>
        /// Text targets, each given its string by HelpContent through its EasyFontTextMesh
        /// component; any left unassigned is skipped.
        /// </summary>
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;
        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
        public GameObject titleBonusGameDescription;
        /// <summary>
        /// These objects must carry a tk2dSprite, because HelpContent swaps their sprite by name
        /// when the language changes.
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
        public GameObject titleBonusGameTextImg;
        public GameObject titleBonusTextImg;
        public GameObject titleBothWayImg;
        public GameObject titleExpandingWildImg;

        /// <summary>
        /// goldenWild gets a sprite whose name is written directly in HelpContent, while
        /// goldenWildDesc gets the room3300GoldenWild text.
        /// </summary>
        [Header("3300 custom")]
        public GameObject goldenWild;
        public GameObject goldenWildDesc;

        /// <summary>
        /// Sprite names for Chinese. They are index-aligned with the English table below: index n
        /// in both tables must name the same title, and indexes 0 to 13 go to fixed image slots in
        /// HelpContent, with 13 used by the close button.
        /// </summary>
        [Header("Font")]
        private string[] paytableTitlesLangCN =
            {"WILD_CN",
            "MYSTERY_CN",
            "FREE_SPIN_CN",
            "SCATTER_CN",
            "JACKPOT_CN",
            "JACKPOT_GAME_CN",
            "GAMING_TERMS_CN",
            "PROGRESSIVE_CN",
            "COLOSSAL_CN",
            "BONUSGAME_CN",
            "BOTHWAY_CN",
            "EXPANDING_WILD_CN",
            "BONUS_CN",
            "continue_CN"};
        /// <summary>
        /// English sprite names, used for every locale other than CN. They need the same length and
        /// order as the Chinese table so the shared indexes in HelpContent pick matching titles.
        /// </summary>
        private string[] paytableTitlesLangEN =
            {"WILD",
            "MYSTERY",
            "FREE_SPIN",
            "SCATTER",
            "JACKPOT",
            "JACKPOT_GAME",
            "GAMING_TERMS",
            "PROGRESSIVE",
            "COLOSSAL",
            "BONUSGAME",
            "BOTHWAY",
            "EXPANDING_WILD",
            "BONUS",
            "continue"
        };


        /// <summary>
        /// Applies one language to every assigned slot: text first, then the jackpot number arrays,
        /// then the title sprites. It only assigns values, so calling it again with another
        /// LanguageData simply overwrites the earlier language.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            // Each block checks for null first, so a help page that lacks an element skips it
            // instead of throwing.
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }
            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }
            if (titlePaytableWild != null)
            {
                // Keys from other rooms are reused on purpose: the paytable wild title reads
                // room600PTWild, and the expandable description reads room2900PTStickyWildDesc.
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            }
            if (titleExpandable != null)
            {
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            }
            if (descriptionExpandable != null)
            {
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room2900PTStickyWildDesc;
            }
            if (titleBonusSpinDescription != null)
            {
                titleBonusSpinDescription.GetComponent<EasyFontTextMesh>().Text = data.room2900BonusDesc;
            }
            if (titleBonusGameDescription != null)
            {
                titleBonusGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room2900BonusGameDesc;
            }
            if (titleWinline != null)
            {
                titleWinline.GetComponent<EasyFontTextMesh>().Text = data.room1500PaylineTCDescription;
            }
            if (titleWinlineDescription != null)
            {
                titleWinlineDescription.GetComponent<EasyFontTextMesh>().Text = data.titleWinlineDescription;
            }
            if (goldenWildDesc != null)
            {
                goldenWildDesc.GetComponent<EasyFontTextMesh>().Text = data.room3300GoldenWild;
            }
            // The first free-spin slot gets the room-specific description, and every later slot
            // gets the generic titleFreeSpins text.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (i == 0)
                {
                    // Index 0 is written without a null check, so titleFreeSpins needs at least
                    // one entry and its first element must be assigned whenever the array is not
                    // empty.
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.room3300FreeSpinDesc;
                }
                else if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }
            if (titlePaytableFreeSpins != null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room2400FreeSpinDesc;
            }
            if (titleJackpot != null)
            {
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }
            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room2300PTJackpotDesc;
            }
            if (titleJackpotGame != null)
            {
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            }
            if (titleJackpotGameDescription != null)
            {
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room3300JackpotGameDesc;
            }
            if (titlePaytableJackpotTitle != null)
            {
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

            // Copies the fixed amount strings position by position, so
            // paytableAmountTxtObjectBanana must have at least as many entries as
            // paytableAmountTxtObject.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {

                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }
            // The loop bound comes from miniPayOutRateObject, so the grand, major and minor arrays
            // and paytableRateofJackpot must be at least that long. All four tiers show the same
            // rate string for index j; for example, j = 2 puts paytableRateofJackpot[2] on the
            // third object of every tier.
            for (int j = 0; j < miniPayOutRateObject.Length; j++)
            {
                if (grandPayOutRateObject[j] != null)
                {
                    grandPayOutRateObject[j].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[j];
                }
                if (majorPayOutRateObject[j] != null)
                {
                    majorPayOutRateObject[j].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[j];
                }
                if (minorPayOutRateObject[j] != null)
                {
                    minorPayOutRateObject[j].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[j];
                }
                if (miniPayOutRateObject[j] != null)
                {
                    miniPayOutRateObject[j].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[j];
                }
            }

            // Only CN selects the Chinese table; EN and every other locale fall through to the
            // English branch.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }
                if (titleMysteryImg != null)
                {
                    titleMysteryImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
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
                if (titleColossalTextImg != null)
                {
                    titleColossalTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[8]);
                }
                if (titleBonusGameTextImg != null)
                {
                    titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[9]);
                }
                if (titleBothWayImg != null)
                {
                    titleBothWayImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[10]);
                }
                if (titleExpandingWildImg != null)
                {
                    titleExpandingWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[11]);
                }
                if (titleBonusTextImg != null)
                {
                    titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[12]);
                }
                // The close button shares the title tables at index 13.
                if (closeButton != null)
                {
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[13]);
                }
                // The golden wild sprite name is a literal here and not part of the tables, so it
                // must be changed in both branches if it is renamed.
                if (goldenWild != null)
                {
                    goldenWild.GetComponent<tk2dSprite>().SetSprite("GOLDEN_WILD_CN");
                }
            }
            else
            {
                // Mirrors the CN branch index for index, using the English table.
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }
                if (titleMysteryImg != null)
                {
                    titleMysteryImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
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
                if (titleColossalTextImg != null)
                {
                    titleColossalTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[8]);
                }
                if (titleBonusGameTextImg != null)
                {
                    titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[9]);
                }
                if (titleBothWayImg != null)
                {
                    titleBothWayImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[10]);
                }
                if (titleExpandingWildImg != null)
                {
                    titleExpandingWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[11]);
                }
                if (titleBonusTextImg != null)
                {
                    titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[12]);
                }
                if (closeButton != null)
                {
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[13]);
                }
                if (goldenWild != null)
                {
                    goldenWild.GetComponent<tk2dSprite>().SetSprite("GOLDEN_WILD");
                }
            }
        }
    }
}
