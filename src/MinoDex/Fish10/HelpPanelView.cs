/*
 * Drives a tabbed help panel in which each tab holds pages shown one at a time. Awake wires the
 * exit, next, previous and tab buttons, hides every tab and opens the first. contentTracker keeps
 * the open page of each tab, so switching tabs returns to the page that tab was left on. Next and
 * previous move that page by one, and the navigation buttons are hidden at the first and last
 * page, which keeps the page index in range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
	public class HelpPanelView : MonoBehaviour
	{
		#region editor layer

		[SerializeField] private FishSfxController sfxController;
		[SerializeField] private Button[] exitButton;
		
		[SerializeField] private Button nextButton;
		[SerializeField] private Button previousButton;
		[SerializeField] private Text pageNumberText;
		
		[SerializeField] private TabProperties[] tabProperties;

		#endregion

		#region non-editor layer

		/// <summary>
		/// Current page of each tab, indexed by TabProperties.index; SetupTabProperties sizes it
		/// and sets every entry to 0.
		/// </summary>
		private int[] contentTracker;
		
		private TabProperties currentTabProperties;

		[Serializable]
		public class TabProperties
		{
			/// <summary>
			/// SetupTabProperties overwrites this with the entry's array position.
			/// </summary>
			[HideInInspector] public int index;
			public Button tabButton;
			public GameObject highlightObject;
			public GameObject holder;
			public GameObject[] contents;
		}
		

		#endregion
		
		#region mono behavior methods

		/// <summary>
		/// tabProperties needs at least one entry, since the first tab is opened during setup.
		/// </summary>
		void Awake () {
			SetupContentNavigateButton();
			SetupTabProperties();

			for (int i = 0; i < exitButton.Length; i++) {
				exitButton[i].onClick.AddListener(HidePaytable);
			}
			
		}

		#endregion

		#region public methods

		/// <summary>
		/// Only shows the panel; the tab and page open before are kept.
		/// </summary>
		public void ShowPaytable () {
			gameObject.SetActive(true);
		}

		#endregion


		#region private methods

		private void HidePaytable () {
			sfxController.PlayUIClickOff();
			gameObject.SetActive(false);
		}
		
		private void SetupContentNavigateButton() {
			nextButton.onClick.AddListener(OnNextButtonClicked);
			previousButton.onClick.AddListener(OnPreviousButtonClicked);
		}
		
		private void OnNextButtonClicked () {
			OffsetContent(1);
			sfxController.PlayUIClickOn();
		}

		private void OnPreviousButtonClicked () {
			OffsetContent(-1);
			sfxController.PlayUIClickOn();
		}

		/// <summary>
		/// Hides previous on the first page and next on the last. A tab with one page hides both,
		/// since index 0 is also its last.
		/// </summary>
		private void HandleContentNavigateButtonActivation (int contentIndex) {
			if (contentIndex <= 0) {
				previousButton.gameObject.SetActive(false);
			}
			else {
				previousButton.gameObject.SetActive(true);
			}
			
			if (contentIndex >= currentTabProperties.contents.Length - 1) {
				nextButton.gameObject.SetActive(false);
			}
			else {
				nextButton.gameObject.SetActive(true);
			}
		}

		private void SetPageNumber (int targetIndex) {
			// Shows the page counting from one: index 1 of a three-page tab reads "2 / 3".
			pageNumberText.text = (targetIndex + 1) + " / " + currentTabProperties.contents.Length;
		}

		private void SetupTabProperties () {

			contentTracker = new int[tabProperties.Length];
			
			for (int i = 0; i < tabProperties.Length; i++) {
				TabProperties target = tabProperties[i];
				// Copies the loop index so each listener opens its own tab; a lambda capturing the
				// loop variable would see its final value, tabProperties.Length.
				int targetIndex = i;
				target.tabButton.onClick.AddListener(() => { OnTabClicked(targetIndex); });

				for (int j = 0; j < target.contents.Length; j++) {
					// Only the first page of each tab starts visible, matching the tracker value 0
					// set below.
					target.contents [j].SetActive (j== 0 ? true : false);
				}
				
				target.holder.SetActive(false);
				target.highlightObject.SetActive(false);

				contentTracker [i] = 0;
				
				target.index = i;
			}
			
			currentTabProperties = tabProperties[0];
			SetCurrentTabActivate(true);
			
		}

		private void OnTabClicked (int tabIndex) {
			// Hiding the old tab also refreshes the navigation buttons for it, but the call for
			// the new tab runs last and sets their final state.
			SetCurrentTabActivate(false);
			currentTabProperties = tabProperties [ tabIndex];
			SetCurrentTabActivate(true);
			
			sfxController.PlayUIClickOn();
		}

		private void SetCurrentTabActivate (bool toActive) {
			currentTabProperties.holder.SetActive(toActive);
			currentTabProperties.highlightObject.SetActive(toActive);
			HandleContentNavigateButtonActivation(contentTracker [currentTabProperties.index] );
			if (toActive) {
				SetPageNumber(contentTracker [currentTabProperties.index]);
			}
		}

		/// <summary>
		/// Hides the page while the tracker still points at it, then moves the tracker. The result
		/// is not clamped, so the hidden end buttons are what keep it in range.
		/// </summary>
		private void OffsetContent (int offsetValue) {
			HideCurrentContent();
			
			contentTracker [currentTabProperties.index] += offsetValue;
			int tabIndex = contentTracker [currentTabProperties.index];
			
			ActiveContent(tabIndex);
			
			HandleContentNavigateButtonActivation(tabIndex);
			SetPageNumber(tabIndex);
		}


		private void HideCurrentContent () {
			currentTabProperties.contents [contentTracker [currentTabProperties.index]].SetActive(false);
		}

		private void ActiveContent(int targetIndex) {
			currentTabProperties.contents [targetIndex].SetActive(true);
		}

		#endregion
	}
}
