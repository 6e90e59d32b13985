/*
 * Plays a win effect at this object's position: coins appear around it and fly to the winning
 * seat's user object, while a payout label counts up from zero. Init picks the coin kind and count
 * from the win-to-bet ratio, schedules the label and starts EffectCoroutine. The coroutine ends by
 * destroying this object together with its child coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino2
{
	public class Dino_CoinDroping : MonoBehaviour
	{
		public GameObject silverCoinPrefab;
		public GameObject goldCoinPrefab;
		public GameObject targetPayoutTextPrefab;

		private PoolView pv;
		int winAmount;

		Vector2 RandomPosition()
		{
			return new Vector2
			{
				x = UnityEngine.Random.Range(-1f, 1f),
				y = UnityEngine.Random.Range(-1f, 1f)
			};
		}

		public void Init(int seatId, int betAmt, int winAmount, PoolView pv)
		{
			this.pv = pv;
			this.winAmount = winAmount;
			GameObject coin; 
			// This is integer division, so betAmt must not be zero. Winning 30 on a bet of 2 gives
			// 15, which falls in the 10 to 24 tier and drops 6 gold coins.
			int coinCount = winAmount / betAmt;
			int numCount = 0;
			targetPayoutTextPrefab = pv.ReturnPayoutText(seatId); // payout prefab 받아오기
			if (coinCount < 2)
			{
				numCount = 1;
				coin = silverCoinPrefab;
			}
			else if (coinCount < 8)
			{
				numCount = 4;
				coin = silverCoinPrefab;
			}
			else if (coinCount < 10)
			{
				numCount = 6;
				coin = silverCoinPrefab;
			}
			else if (coinCount < 25)
			{
				numCount = 6;
				coin = goldCoinPrefab;
			}
			else if (coinCount < 50)
			{
				numCount = 12;
				coin = goldCoinPrefab;
			}
			else 
			{
				numCount = 20;
				coin = goldCoinPrefab;
			}

			LeanTween.delayedCall(gameObject, 0.7f, () =>
			{
				var targetPayoutText = Instantiate(targetPayoutTextPrefab);
				targetPayoutText.transform.position = transform.gameObject.transform.position;
				targetPayoutText.transform.localRotation = Quaternion.identity;
				targetPayoutText.transform.localScale = Vector3.one;

				Text amount = targetPayoutText.GetComponentInChildren<Text>();
				LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((float t) =>
				{
					// The format adds thousands separators and shows 0 for zero; for example,
					// 1234567 becomes 1,234,567.
					amount.text = (winAmount * t).ToString("###,###,###,##0");
				})
				.setOnComplete(() =>
				{
					amount.text = winAmount.ToString("###,###,###,##0");
				});

				Destroy(targetPayoutText, 5);
			});
			StartCoroutine(EffectCoroutine(seatId, targetPayoutTextPrefab, coin, numCount));
		}

		IEnumerator EffectCoroutine(int seatId, GameObject targetPayoutTextPrefab, GameObject targetCoinPrefab, int amount)
		{
			float waitDuration = 1.5f;
			// Spawning takes at most 0.8 s. With 20 coins, each interval is 0.04 s, leaving 0.7 s
			// of waitDuration, so coins start flying about 1.5 s after Init.
			float coinSpawnInterval = Mathf.Min(0.1f, 0.8f / amount);
			List<GameObject> coinList = new List<GameObject>();

			for (int i = 0; i < amount; i++)
			{
				GameObject newCoin = Instantiate(targetCoinPrefab, transform);
				Vector3 tmp = RandomPosition();
				newCoin.transform.localPosition = new Vector3(tmp.x, tmp.y, 0);
		
				newCoin.transform.localRotation = Quaternion.identity;
				newCoin.transform.localScale = Vector3.one;

				coinList.Add(newCoin);

				waitDuration -= coinSpawnInterval;

				yield return new WaitForSeconds(coinSpawnInterval);
			}

			yield return new WaitForSeconds(waitDuration);

			// Flight time grows with distance to the seat at 0.07 s per unit, with a 0.3 s floor;
			// 10 units give 0.7 s.
			float flyTime = Mathf.Max(0.3f, ((gameObject.transform.position - pv.userList[seatId].transform.position).magnitude) * 0.07f);
			float flyInterval = 0.04f;

			foreach (var coin in coinList)
			{
				LeanTween.move(coin, pv.userList[seatId].transform.position, flyTime).setEase(LeanTweenType.easeOutQuad);
				yield return new WaitForSeconds(flyInterval);
			}
			// Waits for the last coin to land before destroying this object, which also removes
			// the coins parented to it.
			yield return new WaitForSeconds(flyTime);

			Destroy(this.gameObject);

		}
	}
}
