/*
 * Shows a payout amount on a pooled object and launches coins from it toward a destination marker.
 * Awake binds the nested CoinSpawnHandler to this object, which then hosts its coroutines, and the
 * handler precomputes centered coin grids. HandleSpawned writes the amount and starts the spawn.
 * OnAcquired starts the lifetime timer that hands the object back to the pool. The handler keeps
 * the latest ExecutionProperties in a field, which its per-coin completion callback reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class PayoutObject : MonoBehaviour,IPoolable
    {
        [SerializeField]
        private Text amountText;

        [SerializeField]
        private CoinSpawnHandler coinSpawnHandler;

        [SerializeField]
        private float lifeTime = 2f;


        private Action<GameObject> disposeAction;

        private void Awake()
        {
            coinSpawnHandler.Setup(this);
        }

        public virtual void HandleSpawned(double amount,CoinSpawnHandler.ExecutionProperties coinExecutionProperties)
        {
            ApplyAmount(amount);
            coinSpawnHandler.ExecuteSpawn(coinExecutionProperties);
        }

        protected void ApplyAmount(double amount)
        {
            amountText.text = amount.ToString();
        }

        public void OnAcquired(Action<GameObject> disposeAction)
        {
            this.disposeAction = disposeAction;
            // A lifeTime of zero or less leaves the object active until something else disposes
            // it.
            if (lifeTime > 0)
                StartCoroutine(ExecuteDispose());
        }

        public void OnDisposed()
        {
        }

        private IEnumerator ExecuteDispose()
        {
            yield return new WaitForSeconds(lifeTime);
            if (disposeAction != null)
                disposeAction(this.gameObject);
        }

        [Serializable]
        public class CoinSpawnHandler
        {
            /// <summary>
            /// Bundles what one spawn needs: the fish type that picks the coin count, a factory
            /// returning a coin object, a callback that releases a coin, and the transform coins
            /// fly to.
            /// </summary>
            public class ExecutionProperties
            {
                public int fishType;
                public GameObjectAcquireFunction spawnCoinAction;
                public Action<PayoutCoin> disposeCoinAction;
                public Transform desinationMarker;

                public ExecutionProperties(int fishType, GameObjectAcquireFunction spawnCoinAction, Action<PayoutCoin> disposeCoinAction, Transform desinationMarker)
                {
                    this.fishType = fishType;
                    this.spawnCoinAction = spawnCoinAction;
                    this.disposeCoinAction = disposeCoinAction;
                    this.desinationMarker = desinationMarker;
                }
            }

            [Serializable]
            public class SpawnCountProperties
            {
                public int[] fishTypes;
                public int spawnCount;

                public bool IsFishTypeInvolved(int fishType)
                {
                    for (int i = 0; i < fishTypes.Length; i++)
                    {
                        if (fishType == fishTypes[i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            [SerializeField]
            private float spawnInterval = 0.1f;

            [SerializeField]
            private SpawnCountProperties[] spawnCountProperties;

            private MonoBehaviour mono;
            private ExecutionProperties executionProperties;

            [SerializeField]
            private float coinSize = 1f;
            /// <summary>
            /// Each grid row holds at most maxXCount coins, and only the counts in availableCounts
            /// get a precomputed layout.
            /// </summary>
            private int maxXCount = 4;
            private int[] availableCounts = new int[] { 2, 3, 4, 8 };
            private Dictionary<int, List<Vector3>> coinOffsetDictionary;
            public void Setup(MonoBehaviour mono)
            {
                this.mono = mono;
                ConstructCoinStartPonts();
            }

            public void ExecuteSpawn(ExecutionProperties executionProperties)
            {
                this.executionProperties = executionProperties;
                mono.StartCoroutine(ExecuteSpawnCoins());
            }

            IEnumerator ExecuteSpawnCoins()
            {
                int countToSpawn = 0;
                // Every matching entry overwrites countToSpawn, so the last entry listing the fish
                // type wins; no match leaves 0 and nothing spawns.
                for (int i = 0; i < spawnCountProperties.Length; i++)
                {
                    if (spawnCountProperties[i].IsFishTypeInvolved(executionProperties.fishType))
                    {
                        countToSpawn = spawnCountProperties[i].spawnCount;
                    }
                }
                if (countToSpawn == 0)
                    yield break;
                // countToSpawn must be one of availableCounts (2, 3, 4 or 8); any other value is
                // not a key, and the lookup throws KeyNotFoundException.
                List<Vector3> targetOffsets = coinOffsetDictionary[countToSpawn];
                for (int i = 0; i < countToSpawn; i++)
                {
                    if (targetOffsets.Count <= i)
                        break;
                    var targertCoin = executionProperties.spawnCoinAction().GetComponent<PayoutCoin>();
                    targertCoin.transform.position = mono.transform.position + targetOffsets[i];
                    // Passing -1 keeps each coin's own pre-move delay. Coins appear one per
                    // spawnInterval at the host position plus their grid offset.
                    targertCoin.Execute(executionProperties.desinationMarker, OnCoinReachDesination,-1,true);
                    yield return new WaitForSeconds(spawnInterval);
                }
            }

            /// <summary>
            /// Reads the executionProperties field at arrival time, so a later ExecuteSpawn on the
            /// same handler changes where earlier coins are released.
            /// </summary>
            private void OnCoinReachDesination(PayoutCoin targetCoin)
            {
                executionProperties.disposeCoinAction(targetCoin);
            }

            private void ConstructCoinStartPonts()
            {
                coinOffsetDictionary = new Dictionary<int, List<Vector3>>();
                for (int i = 0; i < availableCounts.Length; i++)
                {
                    List<Vector3> offsets = new List<Vector3>();
                    // Rows are filled left to right from the top, and every row but the last is
                    // full. For 8 coins with coinSize 1: rowCount is 2 and yStart is 0.5, and each
                    // row of 4 starts at x -1.5, giving x -1.5, -0.5, 0.5, 1.5 at y 0.5 and -0.5.
                    int rowCount = Mathf.CeilToInt((float)availableCounts[i] / maxXCount);
                    float yStartingOffset = GetStartingOffset(rowCount, coinSize);
                    for (int j = 0; j < rowCount; j++)
                    {

                        int elementCountInRow = 0;
                        if (j == rowCount - 1)
                        {
                            // A remainder of 0 means the last row is full; for example, 4 or 8
                            // coins give 4 in the last row.
                            elementCountInRow = availableCounts[i] % maxXCount;
                            if (elementCountInRow == 0)
                                elementCountInRow = maxXCount;
                        }
                        else
                        {
                            elementCountInRow = maxXCount;
                        }

                        float xStartingOffset = -GetStartingOffset(elementCountInRow, coinSize);

                        for (int k = 0; k < elementCountInRow; k++)
                        {
                            Vector3 individualOffset = new Vector3(xStartingOffset + (k * coinSize), yStartingOffset - (j * coinSize), 0);
                            offsets.Add(individualOffset);
                        }
                    }
                    coinOffsetDictionary.Add(availableCounts[i], offsets);
                }
            }


            /// <summary>
            /// Returns the distance from the center to the first of count items spaced size apart,
            /// so a row or column is centered on zero. Even: count 4 with size 1 gives 2 - 0.5 =
            /// 1.5. Odd: count 3 gives 1.
            /// </summary>
            private float GetStartingOffset(int count, float size)
            {
                bool evenCount = (count % 2) == 0;
                if (evenCount)
                {
                    return ((count / 2) * size) - (size / 2);
                }
                else
                {
                    return Mathf.FloorToInt(count / 2f) * size;
                }
            }
        }
    }
}
