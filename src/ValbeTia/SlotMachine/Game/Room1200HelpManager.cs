/*
 * Fills the help and paytable screen's labels from LanguageData and slides the panel in or out.
 * Several labels take texts stored under keys of other rooms (room600 and room900 prefixes) next
 * to room1200-specific ones. Every single field is null-checked, so an element left unassigned in
 * the scene is skipped. An assigned one must carry an EasyFontTextMesh.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1200HelpManager : HelpManagerV1
    {
        public GameObject titleGamingTerm;

        /// <summary>
        /// Each entry gets the same titleFreeSpins text as the inherited titleFreeSpins array.
        /// </summary>
        public GameObject[] titleFreeSpinFrozen;

        public GameObject titleExpandable;
        public GameObject descriptionExpandable;

        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;

        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
        public GameObject bonusGame;
        public GameObject bonusGameDesc;


        /// <summary>
        /// Replaces the base implementation fully, so any label the base class would fill but this
        /// method does not touch keeps its old text.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            if (titleGamingTerm != null)
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            if (titlePaytableWild != null)
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            if (titleExpandable != null)
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            if (descriptionExpandable != null)
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room900PTExpandableWildDesc;
            if (titleBonus != null)
                titleBonus.GetComponent<EasyFontTextMesh>().Text = data.titleBonus;
            if (titlePaytableBonus != null)
                titlePaytableBonus.GetComponent<EasyFontTextMesh>().Text = data.room1200BonusDesc;
            if (bonusGame != null)
                bonusGame.GetComponent<EasyFontTextMesh>().Text = data.room900BonusGame;
            if (bonusGameDesc != null)
                bonusGameDesc.GetComponent<EasyFontTextMesh>().Text = data.room1200BonusGameDesc;
            // Only the elements are null-checked. The arrays themselves must exist, even if empty.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
            }
            for (int i = 0; i < titleFreeSpinFrozen.Length; i++)
            {
                if (titleFreeSpinFrozen[i] != null)
                    titleFreeSpinFrozen[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
            }
            if (titlePaytableFreeSpins != null)
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room900FreeSpinsDesc;
            if (titleJackpot != null)
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            if (titleJackpotDescription != null)
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room900PTJackpotDesc;
            if (titleJackpotGame != null)
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            if (titleJackpotGameDescription != null)
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room1200PTJackpotGameDesc;
            if (titleTermAndCondition != null)
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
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
            // paytableAmountTxtObjectBanana is read with the same index, so it must be at least as
            // long as paytableAmountTxtObject.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
            }
            // The loop length comes from miniPayOutRateObject only. The grand, major and minor
            // arrays and paytableRateofJackpot must each be at least that long. Every tier at
            // index i shows the same rate string, paytableRateofJackpot[i].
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
        }
        /// <summary>
        /// Does not call the base Show.
        /// </summary>
        public override void Show(bool isShow = true)
        {
            // Moves to y = 0 to show or y = 3.5 to hide, with x = 0 and z = -3 in both cases, over
            // 0.25 s. easeOutBack overshoots slightly before settling.
            LeanTween.move(this.gameObject, new Vector3(0, isShow ? 0 : 3.5f, -3), 0.25f).setEase(LeanTweenType.easeOutBack);
        }
    }
}
