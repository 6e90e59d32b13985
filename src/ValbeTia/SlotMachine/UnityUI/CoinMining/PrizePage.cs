/*
 * Prize-list tab. On show it fetches the prize table at most once every 30 seconds and shows each
 * entry as a PrizeNode. Rows made earlier are reused, and the hidden sample is cloned only when
 * more rows are needed than exist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class PrizePage : TabPage {

		public override void Setup() {
			nodeSample.gameObject.SetActive(false);
		}

		public override void OnShow() {
			// The 30 s window counts from the last successful reply, so a failed request can be
			// sent again on the next show.
			if (Time.time - lastRequestTime < 30f) {
				return;
			}
			GetPrizesRequestData parameter = new GetPrizesRequestData();
			parameter.Token = token;
			SendCoinMiningRequest<GetPrizesResponseData>("GetPrizes", parameter, HandleOnGetPrizeRequestCompleted);
		}

		private void HandleOnGetPrizeRequestCompleted(GetPrizesResponseData data) {
			lastRequestTime = Time.time;
			string[] arr = data.Prizes;
			for (int i=0;i<arr.Length;i++) {
				GenerateSinglePrizeFromData(i, arr[i]);
			}
		}

		private void GenerateSinglePrizeFromData(int index, string rawData) {
			PrizeNode node = null;
			if (index >= generatedNodes.Count) {
				node = GenerateNewNode();
			} else {
				node = generatedNodes[index];
			}
			node.SetData(index, rawData);
		}

		private PrizeNode GenerateNewNode() {
			GameObject obj = Instantiate(nodeSample.gameObject);
			obj.SetActive(true);
			// Scale is reset after parenting because SetParent keeps world scale by default.
			obj.transform.SetParent(nodeHolder.transform);
			PrizeNode node = obj.GetComponent<PrizeNode>();
			generatedNodes.Add(node);
			obj.transform.localScale = Vector3.one;
			return node;
		}

		[SerializeField] private PrizeNode nodeSample;
		[SerializeField] private GameObject nodeHolder;
		private List<PrizeNode> generatedNodes = new List<PrizeNode>();

		/// <summary>
		/// Starting at −60 lets the first show pass the 30 s check.
		/// </summary>
		private float lastRequestTime = -60f;
	}

}
