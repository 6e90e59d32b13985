/*
 * Fills the Room400 help and paytable screen with localized text. The overridden HelpContent takes
 * a LanguageData record and copies its strings onto the EasyFontTextMesh components of
 * GameObjects, both the ones declared here and the ones inherited from HelpManagerV1. Each single
 * reference is checked for null and skipped if empty, and arrays are walked with the same check on
 * every slot. Jackpot amounts and payout rates do not come from the language data; they come from
 * string arrays held in the base class, so they do not change with the chosen language. The method
 * keeps no state of its own, so calling it again simply overwrites the text.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Adds the Room400 feature panels to the fields HelpManagerV1 provides; every extra field here
    /// is optional and is ignored when left unassigned.
    /// </summary>
    public class Room400HelpManager : HelpManagerV1
    {

        public GameObject titleScatterBonus, ScatterBonusDescription;
        /// <summary>
        /// Free spin labels kept apart from the inherited titleFreeSpins array, because the two
        /// arrays receive different strings in HelpContent.
        /// </summary>
        public GameObject[] titleFreeSpinFrozen;

        public GameObject titleYetiBonanza;
        public GameObject descriptionYetiBonanza;
        public GameObject titleExtraWild;
        public GameObject descriptionExtraWild;
        public GameObject titleMultiplierFrozen;
        public GameObject descriptionMultiplierFrozen;
        public GameObject titleJackpotBonusGameTitleFrozen;
        public GameObject titleJackpotBonusGameDescriptionFrozen;
        public GameObject titleJackpotBonusGameDescriptionFrozen1;
        public GameObject titleJackpotBonusGameDescriptionFrozen2;

        /// <summary>
        /// Each target is written exactly once and no step reads another's result, so the
        /// assignments below can be reordered without changing the outcome.
        /// </summary>
        public override void HelpContent(ValbeTia.Utils.LanguageData data)
        {
            if (titleWild != null)
            {
                // GetComponent returns null when the object has no EasyFontTextMesh, and the
                // member access would then throw, so every assigned object must carry that
                // component.
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }

            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableFrozenWild;
            }

           // The array itself must be assigned, and only its null slots are skipped. These entries
           // get the room's scatter text, while titleFreeSpinFrozen below gets the generic free
           // spins text.
           for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen;
                }
            }

            for (int i = 0; i < titleFreeSpinFrozen.Length; i++)
            {
                if (titleFreeSpinFrozen[i] != null)
                {
                    titleFreeSpinFrozen[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }

            if (titlePaytableFreeSpins != null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterForFrozen;
            }

            if (titleScatterBonus != null)
            {
                titleScatterBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterBonusTitleFrozen;
            }

            if (ScatterBonusDescription != null)
            {
                ScatterBonusDescription.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterBonusFrozen;
            }

            if (titleBonus != null)
            {
                titleBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }

            if (titlePaytableBonus != null)
            {
                titlePaytableBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotForFrozen;
            }


            // Room-specific feature panels follow, each title paired with its description from
            // matching LanguageData entries.
            if (titleYetiBonanza != null)
            {
                titleYetiBonanza.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableBonanzaFeatureFrozenTitle;
            }

            if (descriptionYetiBonanza != null)
            {
                descriptionYetiBonanza.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableBonanzaFeatureFrozenDescription;
            }

            if (titleExtraWild != null)
            {
                titleExtraWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableExtraWildTitle;
            }

            if (descriptionExtraWild != null)
            {
                descriptionExtraWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableExtraWildDescription;
            }

            if (titleMultiplierFrozen != null)
            {
                titleMultiplierFrozen.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableMultiplierFrozenTitle;
            }

            if (descriptionMultiplierFrozen != null)
            {
                descriptionMultiplierFrozen.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableMultiplierFrozenDescription;
            }

            // The jackpot bonus game panel has one title and three separate description lines,
            // each optional on its own.
            if (titleJackpotBonusGameTitleFrozen != null)
            {
                titleJackpotBonusGameTitleFrozen.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameTitleFrozen;
            }

            if (titleJackpotBonusGameDescriptionFrozen != null)
            {
                titleJackpotBonusGameDescriptionFrozen.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameDescriptionFrozen;
            }

            if (titleJackpotBonusGameDescriptionFrozen1 != null)
            {
                titleJackpotBonusGameDescriptionFrozen1.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameDescriptionFrozen1;
            }

            if (titleJackpotBonusGameDescriptionFrozen2 != null)
            {
                titleJackpotBonusGameDescriptionFrozen2.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameDescriptionFrozen2;
            }


            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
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



            // Tier names use the plain LanguageData strings, not room-specific variants.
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


            // Text comes from the base class's paytableAmountTxtObjectFrozen strings, read at the
            // same index as the target. That array therefore needs at least as many entries as
            // paytableAmountTxtObject; for example, 4 targets read indices 0 to 3.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectFrozen[i];
                }
            }


            // The bound comes only from the mini array, so the grand, major and minor arrays and
            // paytableRateofJackpot must each have at least that many entries. With 3 mini
            // objects, index 2 is read from all five arrays. All four tiers show the same rate
            // string at a given index.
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
