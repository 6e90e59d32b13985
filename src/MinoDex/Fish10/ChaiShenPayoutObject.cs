/*
 * Spawns a fixed number of payout coins at once: each starts at this object's position, is tweened
 * over flyToDuration to a random point inside an ellipse with half-axes coinSplashableCircleSize,
 * then flies to the destination marker and is handed to the dispose action on arrival.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class ChaiShenPayoutObject : PayoutObject
    {
        private CoinSpawnHandler.ExecutionProperties coinExecution;

        [SerializeField]
        private Vector2 coinSplashableCircleSize = Vector2.zero;

        [SerializeField]
        private float flyToDuration = 0.3f;

        [SerializeField]
        private float preFlyInterval = 0.05f;

        [SerializeField]
        private int coinsSpawnCount = 10;

        public override void HandleSpawned(double amount, CoinSpawnHandler.ExecutionProperties coinExecutionProperties)
        {
            ApplyAmount(amount);
            coinExecution = coinExecutionProperties;
            
            for (int i = 0; i < coinsSpawnCount; i++)
            {
                var coin = coinExecution.spawnCoinAction().GetComponent<PayoutCoin>();
                var posInCircle = UnityEngine.Random.insideUnitCircle;
                coin.transform.position = transform.position;
                LeanTween.move(coin.gameObject, new Vector3(posInCircle.x * coinSplashableCircleSize.x, posInCircle.y * coinSplashableCircleSize.y, coin.transform.position.z), flyToDuration);
                // Coin i waits flyToDuration + i * preFlyInterval before flying, so with the
                // defaults coin 3 leaves at 0.45 s, after the splash tween has ended.
                coin.Execute(coinExecution.desinationMarker,(targetCoin)=>{
                    coinExecution.disposeCoinAction(targetCoin);
                },flyToDuration + (i * preFlyInterval), false);
            }
        }

    }
}
