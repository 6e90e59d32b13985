/*
 * Plays the win effect at this object's position. Init picks a coin count, coin prefab and payout
 * text style from the win multiple, then starts two timelines. A delayed tween counts the payout
 * label up from zero. A coroutine spawns coins, lets them fly to the pool view's coin destination
 * and then destroys this object, and with it the coins that are its children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_CoinDroping : MonoBehaviour
    {
        public GameObject silverCoinPrefab;
        public GameObject goldCoinPrefab;
        public GameObject lowPayTextPrefab;
        public GameObject midPayTextPrefab;
        public GameObject highPayTextPrefab;

        Dino_PoolView pv;
        int winAmount;

        /// <summary>
        /// Gives a random local offset within a 2 by 2 square, with z left at zero.
        /// </summary>
        Vector3 RandomPosition()
        {
            return new Vector3()
            {
                x = Random.Range(-1f, 1f),
                y = Random.Range(-1f, 1f)
            };
        }

        public void Init(int betAmt, int winAmount, Dino_PoolView pv)
        {
            this.pv = pv;
            this.winAmount = winAmount;
            // Integer division drops any fraction, and a betAmt of zero throws
            // DivideByZeroException. For example, a winAmount of 50 with a betAmt of 10 gives a
            // multiple of 5, which selects 4 silver coins and the mid payout text.
            int multiple = winAmount / betAmt;
            int amount = 0;
            GameObject targetPayoutTextPrefab;
            GameObject targetCoinPrefab;

            if (multiple < 2)
            {
                amount = 1;
                targetPayoutTextPrefab = lowPayTextPrefab;
                targetCoinPrefab = silverCoinPrefab;
            }
            else if (multiple < 8)
            {
                amount = 4;
                targetPayoutTextPrefab = midPayTextPrefab;
                targetCoinPrefab = silverCoinPrefab;
            }
            else if (multiple < 10)
            {
                amount = 6;
                targetPayoutTextPrefab = midPayTextPrefab;
                targetCoinPrefab = silverCoinPrefab;
            }
            else if (multiple < 25)
            {
                amount = 6;
                targetPayoutTextPrefab = highPayTextPrefab;
                targetCoinPrefab = goldCoinPrefab;
            }
            else if (multiple < 50)
            {
                amount = 12;
                targetPayoutTextPrefab = highPayTextPrefab;
                targetCoinPrefab = goldCoinPrefab;
            }
            else
            {
                amount = 20;
                targetPayoutTextPrefab = highPayTextPrefab;
                targetCoinPrefab = goldCoinPrefab;
            }

            // After 0.7 s the payout text is spawned without a parent, so it outlives this object
            // and is removed after its own 5 s timer.
            LeanTween.delayedCall(gameObject, 0.7f, () =>
            {
                GameObject payoutText = Instantiate(targetPayoutTextPrefab);
                payoutText.transform.position = gameObject.transform.position;
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.transform.localScale = Vector3.one;
                Text payoutLabel = payoutText.GetComponentInChildren<Text>();

                LeanTween.value(gameObject, 0f, 1.0f, 1f)
                    .setOnUpdate((float t) => {
                        // Shows the value with thousands separators and at least one digit, so
                        // zero displays as 0; the completion callback then sets the exact final
                        // amount.
                        payoutLabel.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(
                    () => {
                        payoutLabel.text = winAmount.ToString("###,###,###,##0");
                    }
                );

                Destroy(payoutText, 5f);
            });

            StartCoroutine(EffectCoroutine(targetPayoutTextPrefab, targetCoinPrefab, amount));
        }

        IEnumerator EffectCoroutine(GameObject targetPayoutTextPrefab, GameObject targetCoinPrefab, int amount)
        {
            float waitDuration = 1.5f;

            // The spawn gap is at most 0.1 s and shrinks so that all spawns fit in 0.8 s: 20 coins
            // give 0.04 s each, while 1 or 4 coins give 0.1 s.
            float coinSpawnInterval = Mathf.Min(0.1f, 0.8f / amount);
            List<GameObject> coinList = new List<GameObject>();
            for (int i = 0; i < amount; i++)
            {
                GameObject newCoin = Instantiate(targetCoinPrefab, transform);
                newCoin.transform.localPosition = RandomPosition();
                newCoin.transform.localRotation = Quaternion.identity;
                newCoin.transform.localScale = Vector3.one;
                coinList.Add(newCoin);

                // Spawn time is taken from a 1.5 s budget so that the coins start flying at a
                // steady time: 20 coins at 0.04 s leave 0.7 s of waiting.
                waitDuration -= coinSpawnInterval;
                yield return new WaitForSeconds(coinSpawnInterval);
            }

            yield return new WaitForSeconds(waitDuration);
            // Flight time grows with distance at 0.07 s per unit with a minimum of 0.3 s; a
            // distance of 10 gives 0.7 s.
            float flyTime = Mathf.Max(0.3f, (gameObject.transform.position - pv.coinFlyDestination.transform.position).magnitude * 0.07f);
            float flyInterval = 0.04f;
            foreach (var c in coinList)
            {
                // Coins leave 0.04 s apart, giving a trail rather than a single block.
                LeanTween.move(c, pv.coinFlyDestination.transform.position, flyTime).setEase(LeanTweenType.easeOutQuad);
                yield return new WaitForSeconds(flyInterval);
            }
            // Waiting one more full flight time lets the last coin arrive before the object and
            // its coins are destroyed.
            yield return new WaitForSeconds(flyTime);
            Destroy(gameObject);
        }
    }
}
