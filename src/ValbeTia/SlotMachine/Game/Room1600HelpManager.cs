/*
 * Fills a help screen's text labels with localized strings from a LanguageData object, and slides
 * the panel into or out of view. HelpContent writes each assigned label's EasyFontTextMesh text
 * and skips any label left null. It then fills paytable amounts and jackpot payout rates from
 * string arrays held by the base class. Show animates the whole object with LeanTween and does not
 * touch the text.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1600HelpManager : HelpManagerV1
    {
        /// <summary>
        /// These label objects belong only to this room, and HelpContent skips any that are left
        /// unassigned.
        /// </summary>
        public GameObject titleGamingTerm;
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;
        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
        public GameObject titleRetriDes;

        /// <summary>
        /// Every write goes through GetComponent, so each assigned object is expected to carry an
        /// EasyFontTextMesh component.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            // Labels from the base class, such as titleWild, are filled alongside this class's own
            // labels, each only when it is assigned.
            if(titleWild != null)
				titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;

			if(titleGamingTerm != null)
				titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;

			if(titlePaytableWild != null)
				titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;

            if(titleExpandable != null)
				titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;

            if(descriptionExpandable != null)
				descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room900PTExpandableWildDesc;

            // Slot 0 gets the scatter title and every later slot gets the free-spins title. With
            // three entries, index 0 gets titleScatterForFrozen and indices 1 and 2 get
            // titleFreeSpins.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (i == 0)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen;
                }
                else
                {
                    if (titleFreeSpins[i] != null)
                        titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }

            if(titlePaytableFreeSpins != null)
				titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room1700FreeSpinDesc;

            if(titleRetriDes != null)
                titleRetriDes.GetComponent<EasyFontTextMesh>().Text = data.room1400RetriDesc;

            if(titleJackpot != null)
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;

            if(titleJackpotDescription != null)
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room1700PTJackpotDesc;

            if(titleJackpotGame != null)
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;

            if(titleJackpotGameDescription != null)
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room700PTJackpotGameDesc;

            if(titleTermAndCondition != null)
				titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;

			if(titlePaytableJackpotTitle != null)
				titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;

			if(titlePaytableJackpotDescription != null)
				titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;

			if(titlePaytableTotalBet != null)
				titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;

			if(titlePaytableGrand != null)
				titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;

			if(titlePaytableMajor != null)
				titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;

			if(titlePaytableMinor != null)
				titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;

			if(titlePaytableMini != null)
				titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;

			// Amounts are copied index for index, so paytableAmountTxtObjectBanana must be at
			// least as long as paytableAmountTxtObject.
			for(int index = 0; index < paytableAmountTxtObject.Length; index++)
			{
				if(paytableAmountTxtObject[index] != null)
					paytableAmountTxtObject[index].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[index];
			}

			// The loop length comes from miniPayOutRateObject alone, so the grand, major and minor
			// arrays and paytableRateofJackpot must each have at least that many entries. All four
			// tiers show the same rate string at a given index.
			for(int chn = 0; chn < miniPayOutRateObject.Length; chn++)
			{
				if(grandPayOutRateObject[chn] != null)
					grandPayOutRateObject[chn].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[chn];

				if(majorPayOutRateObject[chn] != null)
					majorPayOutRateObject[chn].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[chn];

				if(minorPayOutRateObject[chn] != null)
					minorPayOutRateObject[chn].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[chn];

				if(miniPayOutRateObject[chn] != null)
					miniPayOutRateObject[chn].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[chn];
			}
        }

        /// <summary>
        /// Tweens to y 0 when shown and y 3.5 when hidden, keeping x at 0 and z at -3, over 0.25
        /// seconds. The easeOutBack curve overshoots slightly before it settles.
        /// </summary>
        public override void Show(bool isShow = true)
        {
            LeanTween.move(gameObject, new Vector3(0f, isShow ? 0f : 3.5f, -3f), .25f).setEase(LeanTweenType.easeOutBack);
        }
    }
}
