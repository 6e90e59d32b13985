/*
 * Shows jackpot winners for one category at a time in a fixed set of row slots. Tabs switch the
 * category, and next/previous buttons page through the winners. On the first data load it selects
 * the first tab and the Grand category. Later loads reload the current category and keep its page
 * while that page still exists. SetPage copies one page of winners into the rows and hides the
 * rows left empty.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot {

	public class HorizontalJackpotPanelController : JackpotPanelController {

		[SerializeField] JackpotCategoryProperties[] jackpotCategoryPropertieses;
		[SerializeField] AssetReferences assetReferences;

		[SerializeField] Button nextButton;
		[SerializeField] Button previousButton;

		[SerializeField] SingleActiveToggleGroup tabToggleGroup;
		[SerializeField] GenericPropertiesSetter[] winnerPropertiesHandlers;

		int maxWinnerShowPerPage;

		JackpotData.TypeData currentShowingData;

		int currentShowedPageIndex;
		int currentMaxPage;

		bool firstSet;

		protected override void Awake()
		{
			base.Awake ();

			// The page size follows the number of row slots. For example, 5 slots show winners 0–4
			// on page 0 and 5–9 on page 1.
			maxWinnerShowPerPage = winnerPropertiesHandlers.Length;
			currentShowedPageIndex = 0;

			firstSet = true;

			nextButton.onClick.AddListener (OnNextButtonClicked);
			previousButton.onClick.AddListener (OnPreviousButtonClicked);

			tabToggleGroup.RegisterCallback (OnToggleGroupItemSelected);
		}

		public void OnNextButtonClicked()
		{
			SetPage (currentShowedPageIndex + 1);
		}

		public void OnPreviousButtonClicked()
		{
			SetPage (currentShowedPageIndex - 1);
		}

		public void OnToggleGroupItemSelected(int index)
		{
			// The tab index is cast straight to the category enum, so the toggle order must match
			// the enum's values.
			SetCategory ((JackpotCategory)index);
		}

		protected override void ExecutePopulateJackpotData()
		{

			if (firstSet) {

				tabToggleGroup.ManualSetActive (0);
				SetCategory (JackpotCategory.Grand);

				firstSet = false;
			} else {
				// Later refreshes keep the current category and page but reload its data and page
				// count.
				currentShowingData = latestJackpotData.GetData (currentShowingData.type);
				currentMaxPage = Mathf.CeilToInt ((float)currentShowingData.winnerData.Count / maxWinnerShowPerPage);
				// If the refreshed list shrank, the page is clamped to the new last page, or to 0
				// when there are no winners.
				if (currentShowedPageIndex >= currentMaxPage)
					currentShowedPageIndex = Mathf.Max (0, currentMaxPage - 1);
				SetPage (currentShowedPageIndex);
			}

		}

		void SetCategory(JackpotCategory categoryIdentifier)
		{
			currentShowingData = latestJackpotData.GetData (categoryIdentifier);
			currentShowedPageIndex = 0;

			currentMaxPage = Mathf.CeilToInt ((float)currentShowingData.winnerData.Count / maxWinnerShowPerPage);

			SetPage (currentShowedPageIndex);

			// This is reported after the first page is shown, including on the first data load.
			ReportState ("TabSwitched");
		}

		void SetPage(int index)
		{

			Debug.Log ("Set jackpot panel to page : " + index);

			// There is no range check here; the interactable state set below is what keeps the
			// next and previous buttons within range.
			currentShowedPageIndex = index;

			int startIndex = index * maxWinnerShowPerPage;
			int endIndex = startIndex + (maxWinnerShowPerPage - 1);

			// Only a partial last page reaches this. Example: with 12 winners and 5 per page, page
			// 2 starts at 10 and endIndex 14 becomes 10 + (12 % 5 - 1) = 11, giving two rows. With
			// no winners, endIndex becomes -1 and the array is empty.
			if (endIndex >= currentShowingData.winnerData.Count)
				endIndex = startIndex + (currentShowingData.winnerData.Count % maxWinnerShowPerPage - 1);

			OneSDK.Slot.JackpotWinnerData[] winnerDataNeedToSet = new OneSDK.Slot.JackpotWinnerData[endIndex - startIndex + 1];

			for (int i = 0; i < winnerDataNeedToSet.Length; i++)
				winnerDataNeedToSet [i] = currentShowingData.winnerData [startIndex + i];

			SetupWinnerPageContent (currentShowingData.type, winnerDataNeedToSet);

			if (index == 0)
				previousButton.interactable = false;
			else
				previousButton.interactable = true;

			if (index == currentMaxPage - 1)
				nextButton.interactable = false;
			else
				nextButton.interactable = true;
		}

		void SetupWinnerPageContent(JackpotCategory category, OneSDK.Slot.JackpotWinnerData[] winnerDatas)
		{

			for (int i = 0; i < winnerPropertiesHandlers.Length; i++) {
				
				var propHandler = winnerPropertiesHandlers [i];

				// Slots past the page's winner count are hidden, not cleared.
				if (i < winnerDatas.Length) {//set data

					propHandler.gameObject.SetActive (true);

					OneSDK.Slot.JackpotWinnerData data = winnerDatas [i];

					// Each key is looked up by name on the row's GenericPropertiesSetter.
					propHandler.SetProperties ("Crown", assetReferences.GetCrownSprites(category));
					propHandler.SetProperties ("Username", data.playerName);
					propHandler.SetProperties ("Thumbnail", assetReferences.GetSlotSprites (data.slotId));
					propHandler.SetProperties ("Amount", data.amount);
					propHandler.SetProperties ("Date", data.date);
					propHandler.SetProperties ("Time", data.time);
					propHandler.GetPropertiesObject ("Thumbnail").GetComponent<ValbeTia.Utils.GrabThumbnailUtility> ().GrabImageFor (winnerDatas[i].slotId, 0, false, 0, null);

				}  else {
					propHandler.gameObject.SetActive (false);
				}
			}

		}

		[System.Serializable]
		public class AssetReferences {

			[SerializeField] CrownSprite[] crownSprites;
			[SerializeField] SlotSprites[] slotSprites;

			[System.Serializable]
			public class CrownSprite {
				public JackpotCategory jackpotType;
				public Sprite sprite;
			}

			[System.Serializable]
			public class SlotSprites {
				public string slotId;
				public Sprite sprite;
			}

			/// <summary>
			/// A linear search where the first match wins. It returns null when the category or
			/// slot id has no sprite configured.
			/// </summary>
			public Sprite GetCrownSprites(JackpotCategory jackpotType)
			{
				for (int i = 0; i < crownSprites.Length; i++) {

					if (crownSprites [i].jackpotType == jackpotType)
						return crownSprites [i].sprite;
				}

				return null;
			}

			public Sprite GetSlotSprites(string slotId)
			{
				for (int i = 0; i < slotSprites.Length; i++) {

					if (slotSprites [i].slotId == slotId)
						return slotSprites [i].sprite;
				}

				return null;
			}
		}

		public class JackpotCategoryProperties
		{
			public JackpotCategory jackpotType;
			public GenericPropertiesSetter propertiesHandler;
		}
	}




	[System.Serializable]
	public class Event
	{
		public IntEvent onTabSwitched;
		public UnityEngine.Events.UnityEvent onPanelShowed;
		public UnityEngine.Events.UnityEvent onPanelHided;
	}


}
