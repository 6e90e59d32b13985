/*
 * Winners tab. On show it fetches the latest and biggest winners at most once every 30 seconds and
 * fills two lists of WinnerNode rows, reusing rows and cloning the sample only for extras. It also
 * hosts nested tabs that switch by the same node-and-page scheme as the pop-up. Unlike the pop-up,
 * every switch, including the first one in Setup, calls the new page's OnShow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class WinnerPage : TabPage {

		public override void Setup() {
			for (int i=0;i<tabNodes.Length;i++) {
				tabNodes[i].Setup(HandleOnTabClicked);
			}
			for (int i=0;i<tabPages.Length;i++) {
				tabPages[i].Setup();
			}
			tabNodes[0].SetNodeActive(true);
			ActiveTab(0);
		}

		public override void OnShow() {
			// The window counts from the last successful reply, so a failed request can be sent
			// again at once.
			if (Time.time - lastRequestTime < 30f) {
				return;
			}
			GetWinnersRequestData parameter = new GetWinnersRequestData();
			parameter.Token = token;
			SendCoinMiningRequest<GetWinnersResponseData>("GetWinners", parameter, HandleOnGetWinnersRequestCompleted);
		}

		private void HandleOnGetWinnersRequestCompleted(GetWinnersResponseData data) {
			lastRequestTime = Time.time;
			string[] arr;
			arr = data.LatestWinners;
			// Each list has its own row indices, so both start at 0 with alternating backgrounds.
			for (int i=0;i<arr.Length;i++) {
				GenerateSinglePrizeFromData(i, arr[i], generatedLatestWinnerNodes, latestWinnerHolder);
			}
			arr = data.BiggestWinners;
			for (int i=0;i<arr.Length;i++) {
				GenerateSinglePrizeFromData(i, arr[i], generatedBiggestWinnerNodes, biggestWinnerHolder);
			}
		}

		/// <summary>
		/// Uses the same reuse scheme as PrizePage, but the caller chooses which list and holder
		/// get the row.
		/// </summary>
		private void GenerateSinglePrizeFromData(int index, string rawData, List<WinnerNode> nodeList, GameObject holder) {
			WinnerNode node = null;
			if (index >= nodeList.Count) {
				node = GenerateNewNode(nodeList, holder);
			} else {
				node = nodeList[index];
			}
			node.SetData(index, rawData);
		}

		private WinnerNode GenerateNewNode(List<WinnerNode> nodeList, GameObject holder) {
			// Both lists clone the same sample; only the parent holder differs.
			GameObject obj = Instantiate(nodeSample.gameObject);
			obj.SetActive(true);
			obj.transform.SetParent(holder.transform);
			WinnerNode node = obj.GetComponent<WinnerNode>();
			nodeList.Add(node);
			obj.transform.localScale = Vector3.one;
			return node;
		}

		public void HandleOnTabClicked(int index) {
			Debug.LogError("got ah");
			ActiveTab(index);
		}

		private void ActiveTab(int index) {
			// Reselecting the current nested tab is ignored; −1 means no tab is selected yet.
			if (index == currentActiveTabIndex) {
				return;
			}
			if (currentActiveTabIndex >= 0) {
				tabNodes[currentActiveTabIndex].SetNodeActive(false);
			}
			tabNodes[index].SetNodeActive(true);
			currentActiveTabIndex = index;
			for (int i=0;i<tabPages.Length;i++) {
				tabPages[i].SetPageActive(i == index);
			}
			tabPages[index].OnShow();
		}

		[SerializeField] private WinnerNode nodeSample;
		[SerializeField] private GameObject latestWinnerHolder;
		[SerializeField] private GameObject biggestWinnerHolder;

		[SerializeField] private TabNode[] tabNodes;
		[SerializeField] private TabPage[] tabPages;

		private List<WinnerNode> generatedLatestWinnerNodes = new List<WinnerNode>();
		private List<WinnerNode> generatedBiggestWinnerNodes = new List<WinnerNode>();

		/// <summary>
		/// Starting at −60 lets the first show pass the 30 s check.
		/// </summary>
		private float lastRequestTime = -60f;

		private int currentActiveTabIndex = -1;
	}

}
