/*
 * Fills the Room500 help and paytable screen with localized text. HelpContent copies LanguageData
 * strings onto the EasyFontTextMesh components of the GameObjects declared here and of those
 * inherited from HelpManagerV1. Each single reference is skipped when null, and arrays are walked
 * with a null check on every slot. Jackpot amounts and payout rates come from string arrays in the
 * base class rather than from the language data. The feature panels use strings specific to
 * Room500, while the jackpot tier names and the total bet label reuse the same entries
 * Room400HelpManager uses.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Adds the Room500 feature panels to the inherited help fields; every extra field here is
    /// optional.
    /// </summary>
    public class Room500HelpManager : HelpManagerV1
    {
        public GameObject titleZeus;

        public GameObject titleGamingTerm;

        /// <summary>
        /// Unlike in Room400, this array and the inherited titleFreeSpins array both get the same
        /// free spins string.
        /// </summary>
        public GameObject[] titleFreeSpinFrozen;

        /// <summary>
        /// Room500 uses titleJackpot and titleJackpotDescription here; the inherited titleBonus and
        /// titlePaytableBonus are not written by this override.
        /// </summary>
        public GameObject titleJackpot, titleJackpotDescription,titleZeusRespin, titleRetriggerDescription;
        /// <summary>
        /// The respin feature text is split over four description objects, filled one to one from
        /// four LanguageData entries.
        /// </summary>
        public GameObject titleZeusRespinDescription1, titleZeusRespinDescription2, titleZeusRespinDescription3, titleZeusRespinDescription4;

        /// <summary>
        /// No step depends on another, and every assigned object must have an EasyFontTextMesh,
        /// because GetComponent's result is used without a check.
        /// </summary>
        public override void HelpContent(ValbeTia.Utils.LanguageData data)
        {
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }

            if (titleGamingTerm != null)
            {
                // The terms heading here reads termAndConditionTitle, a different entry from the
                // titleTermAndCondition string written to the inherited field further down.
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            }

            if (titleRetriggerDescription != null)
            {
                titleRetriggerDescription.GetComponent<EasyFontTextMesh>().Text = data.titleRetriggerFreeSpinRoom500;
            }

            if(titlePaytableWild!=null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableWildRoom500;
            }

            if (titleZeus != null)
            {
                titleZeus.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRoom500;
            }


            // The array must be assigned; only its null slots are skipped.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }

            for (int i = 0; i < titleFreeSpinFrozen.Length; i++)
            {
                if (titleFreeSpinFrozen[i] != null)
                {
                    titleFreeSpinFrozen[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }


            if(titlePaytableFreeSpins !=null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterRoom500;
            }

            // The jackpot title reuses the Frozen-named entry, while its description uses the
            // Room500 entry.
            if (titleJackpot!= null)
            {
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }

            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotRoom500;
            }

            if (titleZeusRespin != null)
            {
                titleZeusRespin.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinRoom500;
            }

            if (titleZeusRespinDescription1 != null)
            {
                titleZeusRespinDescription1.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription1Room500;
            }

            if (titleZeusRespinDescription2 != null)
            {
                titleZeusRespinDescription2.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription2Room500;
            }

            if (titleZeusRespinDescription3 != null)
            {
                titleZeusRespinDescription3.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription3Room500;
            }

            if (titleZeusRespinDescription4 != null)
            {
                titleZeusRespinDescription4.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription4Room500;
            }

            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            // The progressive jackpot texts are the same Frozen-named entries Room400HelpManager
            // writes.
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



            // Amounts come from the base class's paytableAmountTxtObjectBanana strings at the same
            // index, so that array needs at least as many entries as the targets.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }


            // The loop runs over the mini array's length, so the grand, major and minor arrays and
            // paytableRateofJackpot must be at least as long. Each tier shows the same rate string
            // at a given index.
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

        }
    }
}
