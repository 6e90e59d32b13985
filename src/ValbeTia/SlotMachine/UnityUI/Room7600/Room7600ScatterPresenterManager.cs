/*
 * Gathers scatter results from several presenters and, on request, flies a coin from each involved
 * symbol to a counter destination, advancing the lock reel controller as each coin lands. Awake
 * wires each presenter with three callbacks: skip sets skipFlag, a valid result records that
 * presenter's symbol positions once, and a presentation request calls DoPresentation. resultToken
 * is read from "TotalTokenCount" by PostLoginSetup or CaptureResultToken and must be current
 * before a presentation starts; PostResultReset then moves it into previousToken and clears the
 * per-result state. DoPresentation turns the recorded symbols into ordered CoinFly and ReelUnlock
 * steps, and PerformPresentation runs them one after another before telling each involved
 * presenter it is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Room7600
{
    public class Room7600ScatterPresenterManager : MonoBehaviour
    {
        public enum PresentationType
        {
            CoinFly,
            ReelUnlock,
        }

        [SerializeField]
        private SlotMachineController smc;

        [SerializeField]
        private Room7600LockReelController lockReelController;

        [SerializeField]
        private Room7600LayoutSwitcher layoutSwitch;

        [SerializeField]
        private Room7600ScatterPresenterV2[] presenters;

        [SerializeField]
        private GameObject coinOjbectPrefab;

        [SerializeField]
        private Transform[] coinFlyDestinations;

        /// <summary>
        /// resultToken is the token total after the current result; previousToken is the total
        /// before it. Their difference drives CalculateReelUnlock.
        /// </summary>
        private int resultToken;
        private int previousToken;
        private bool doingPresentation;
        private bool skipFlag;
        private int coinFlyCompleteCountTracker;
        private int targetCoinFlyCompleteCount = 0;

        /// <summary>
        /// Keyed by presenter index and holding the x/y symbol positions passed to GetSymbolObject.
        /// It is filled through the valid-result callback and cleared by PostResultReset.
        /// </summary>
        private Dictionary<int, List<Vector2Int>> presenterInvolvedSymbolsIndexDictionary = new Dictionary<int, List<Vector2Int>>();

        [SerializeField]
        private float normalCoinFlyDuration = 1f;

        [SerializeField]
        private float skipCoinFlyDuration = 0.5f;

        private void Awake()
        {
            SetupPresenters();
        }

        public void PostLoginSetup()
        {
            if(smc.SlotDataHandler.GetGameData.customData != null)
            {
                resultToken = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
            }

            // Syncing previousToken here means the first result's difference counts only tokens
            // gained after login. Without customData, resultToken keeps its earlier value.
            previousToken = resultToken;
        }

        public void CaptureResultToken()
        {
            if (smc.SlotDataHandler.GetGameData.customData != null)
            {
                resultToken = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
            }
        }

        public void PostResultReset()
        {
            // doingPresentation stays true from DoPresentation until this reset, so each result is
            // presented at most once.
            previousToken = resultToken;
            doingPresentation = false;
            presenterInvolvedSymbolsIndexDictionary.Clear();
            skipFlag = false;
        }

        private void SetupPresenters()
        {
            for (int i = 0; i < presenters.Length; i++)
            {
                // A for loop shares one variable across iterations, so each closure needs its own
                // copy to report the right presenter index.
                int indexHolder = i;

                presenters[i].SetupPresent
                    (
                    delegate { OnPresenterSkip(); },
                    delegate (List<Vector2Int> parameters) { OnPresenterHasValidResult(indexHolder, parameters); },
                    delegate { OnPresenterDoPresentation(); }
                    );
            }
        }

        private void OnPresenterDoPresentation()
        {
            DoPresentation();
        }

        private void OnPresenterSkip()
        {
            skipFlag = true;
        }

        private void OnPresenterHasValidResult(int index, List<Vector2Int> involvedSymbolIndex)
        {
            // Only the first report per presenter is kept until PostResultReset clears the
            // dictionary.
            if (presenterInvolvedSymbolsIndexDictionary.ContainsKey(index))
            {
                return;
            }

            presenterInvolvedSymbolsIndexDictionary.Add(index, involvedSymbolIndex);
        }

        private void DoPresentation()
        {
            // Nothing recorded, or a presentation already under way, makes repeated requests
            // no-ops.
            if (presenterInvolvedSymbolsIndexDictionary.Count <= 0 || doingPresentation)
            {
                return;
            }

            doingPresentation = true;

            List<PresentData> presentDatas = new List<PresentData>();
            List<CoinPresentData> coinPresentDatas = new List<CoinPresentData>();

            // Turn involved symbols(Vector2) data to CoinPresentData
            foreach (var indexData in presenterInvolvedSymbolsIndexDictionary)
            {
                // Coins are listed presenter by presenter in the dictionary's enumeration order,
                // then in each presenter's symbol order.
                for (int i = 0; i < indexData.Value.Count; i++)
                {
                    coinPresentDatas.Add(new CoinPresentData(indexData.Value[i], indexData.Key));
                }
            }

            SetupCoinPresentDataTarget(coinPresentDatas);

            Dictionary<int, List<CoinPresentData>> capturedDictionary = CaptureCoinDataDictionaryByDestination(coinPresentDatas);
            // CalculateReelUnlock returns how many blocks of ten are completed by this result. It
            // caps how many destination groups get a ReelUnlock step after their CoinFly step.
            float reelUnlockInt = CalculateReelUnlock(coinPresentDatas.Count);
            int currentReelUnlockCount = 0;

            foreach (var capt in capturedDictionary)
            {
                presentDatas.Add(new PresentData(PresentationType.CoinFly, capt.Value));

                if(currentReelUnlockCount < reelUnlockInt)
                {
                    presentDatas.Add(new PresentData(PresentationType.ReelUnlock, capt.Value[0].desinationIndex));
                    currentReelUnlockCount++;
                }
            }

            // Perform presentation
            StartCoroutine(PerformPresentation(presentDatas));
        }

        private void SetupCoinPresentDataTarget(List<CoinPresentData> coinPresentData)
        {
            // Assing the current result token reverse

            int index = 0;
            // The N coins are treated as the last N tokens, resultToken-N through resultToken-1,
            // and each goes to destination token/10. For example, resultToken 23 with 5 coins
            // gives tokens 18 to 22 and destinations 1, 1, 2, 2, 2. With three destinations, token
            // 35 is clamped to 2.
            for (int i = resultToken - coinPresentData.Count; i < resultToken; i++)
            {
                coinPresentData[index].desinationIndex = (int)Mathf.Floor(i / 10f);

                if (coinPresentData[index].desinationIndex > coinFlyDestinations.Length - 1)
                {
                    coinPresentData[index].desinationIndex = (coinFlyDestinations.Length - 1);
                }

                index++;
            }
        }

        private Dictionary<int, List<CoinPresentData>> CaptureCoinDataDictionaryByDestination(List<CoinPresentData> coinPresentData)
        {
            // Groups coins by destination, keeping their order within each group.
            Dictionary<int, List<CoinPresentData>> returnDictionary = new Dictionary<int, List<CoinPresentData>>();
            for (int i = 0; i < coinPresentData.Count; i++)
            {
                if (returnDictionary.ContainsKey(coinPresentData[i].desinationIndex))
                {
                    returnDictionary[coinPresentData[i].desinationIndex].Add(coinPresentData[i]);
                }
                else
                {
                    returnDictionary.Add(coinPresentData[i].desinationIndex, new List<CoinPresentData>());
                    returnDictionary[coinPresentData[i].desinationIndex].Add(coinPresentData[i]);
                }
            }

            return returnDictionary;
        }

        private float CalculateReelUnlock(int involvedCoinsCount)
        {
            // remnant is the number of tokens already into the current block of ten before these
            // coins. Adding the new tokens and dividing by ten (integer division) counts the
            // completed blocks. For example, previous 18, result 23, 5 coins: 8 + 5 = 13, which
            // gives 1.
            int remnant = (resultToken - involvedCoinsCount) % 10;
            int diff = resultToken - previousToken;
            int total = remnant + diff;

            return Mathf.Floor(total / 10);
        }

        private System.Collections.IEnumerator PerformPresentation(List<PresentData> presentDatas)
        {
            for (int i = 0; i < presentDatas.Count; i++)
            {
                // Steps run strictly in sequence; each sub-presentation finishes before the next
                // begins.
                yield return PreformSubPresentation(presentDatas[i]);
            }

            foreach (var indexData in presenterInvolvedSymbolsIndexDictionary)
            {
                // Every presenter that reported a result is told the presentation is finished,
                // even when a CoinFly step stopped early.
                presenters[indexData.Key].SetPresentationCompleted();
            }
        }

        private System.Collections.IEnumerator PreformSubPresentation(PresentData presentData)
        {
            switch (presentData.presentType)
            {
                case PresentationType.CoinFly:
                    List<CoinPresentData> coinsToFly = presentData.parameters as List<CoinPresentData>;
                    for (int i = 0; i < coinsToFly.Count; i++)
                    {
                        // Once every area is open, the remaining coins in the group do not fly,
                        // and the group's closing wait is skipped too.
                        if (lockReelController.IsAllReelUnlocked())
                        {
                            yield break;
                        }

                        Room7600ScatterPresenterV2 currentPresenter = presenters[coinsToFly[i].presenterIndex];

                        // Change current symbol to spx
                        ReelObjectSymbol targetSymbolObject
                            = currentPresenter.GetReelController().GetSymbolObject(coinsToFly[i].targetSymbolIndex.x, coinsToFly[i].targetSymbolIndex.y);
                       
                        Vector3 startPos = targetSymbolObject.transform.position;
                        Vector3 endPos = GetCoinFlyDestination(coinsToFly[i].desinationIndex);
                        targetSymbolObject.FireEvent("ChangeSprite");
                        // Flights run as separate coroutines. Without skip, the loop waits
                        // normalCoinFlyDuration between launches. With skip, the rest launch in
                        // the same frame and use the shorter duration, and the flag is checked per
                        // coin, so a mid-group skip speeds up only later coins.
                        StartCoroutine(ExecuteFlyCoin(startPos, endPos, delegate { coinFlyCompleteCountTracker++; }));

                        if (!skipFlag)
                        {
                            yield return new WaitForSeconds(normalCoinFlyDuration);
                        }
                    }

                    yield return new WaitUntil(IsAllCoinFlyCompleted);
                    break;

                case PresentationType.ReelUnlock:
                    // This step only pauses: 6 seconds for lock index 0, 4 for index 1, otherwise
                    // 1.25. The board change itself comes from the UpdateLockReel calls made as
                    // coins land. The parameter is unboxed from object, so it must hold an int.
                    float waitDuration = 1.25f;
                    int lockIndex = (int)presentData.parameters;
                    if (lockIndex == 0)
                    {
                        waitDuration = 6.0f;
                    }
                    else if (lockIndex == 1)
                    {
                        waitDuration = 4f;
                    }

                    yield return new WaitForSeconds(waitDuration);

                    break;
            }
        }

        private System.Collections.IEnumerator ExecuteFlyCoin(Vector3 startPos, Vector3 endPos, Action callback)
        {
            GameObject coinObject = GenerateCoinObject(startPos);
            // The duration is fixed at launch, so turning on skip does not shorten a coin already
            // in flight.
            float moveTime = skipFlag ? skipCoinFlyDuration : normalCoinFlyDuration;

            // Play animation
            PlayCoinAnimation(coinObject, skipFlag);

            // move to target
            LeanTweenMotionHelper tweenHelper = coinObject.GetComponent<LeanTweenMotionHelper>();
            tweenHelper.SetDuration(moveTime);
            tweenHelper.TweenMoveWorldPos(endPos);

            yield return new WaitForSeconds(moveTime);
            Destroy(coinObject);
            // update lock reel information
            lockReelController.UpdateLockReel();
            callback();
        }

        private bool IsAllCoinFlyCompleted()
        {
            return coinFlyCompleteCountTracker >= targetCoinFlyCompleteCount;
        }

        private GameObject GenerateCoinObject(Vector3 spawnPos)
        {
            GameObject coinObject = Instantiate(coinOjbectPrefab);
            // Scale, rotation and world position are set after parenting, so the coin appears on
            // the symbol at unit scale under this object.
            coinObject.transform.SetParent(this.transform);
            coinObject.transform.localScale = Vector3.one;
            coinObject.transform.rotation = Quaternion.identity; // Set rotation to zero vector     
            coinObject.transform.position = spawnPos;
            return coinObject;
        }

        private Vector3 GetCoinFlyDestination(int destinationIndex)
        {
            // No bounds check here; destination indices are already clamped to the array by
            // SetupCoinPresentDataTarget.
            return coinFlyDestinations[destinationIndex].position;
        }

        private void PlayCoinAnimation(GameObject coinObject, bool isSkip)
        {
            string key = "PlayAnimation";
            if (isSkip)
            {
                key = "PlayAnimationFast";
            }

            coinObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(key);
        }

        // Data Structure
        public class PresentData
        {
            public PresentationType presentType;
            public object parameters;

            public PresentData(PresentationType _presentType, object _parameters)
            {
                presentType = _presentType;
                parameters = _parameters;
            }
        }

        /// <summary>
        /// desinationIndex is left at 0 by the constructor and filled in by
        /// SetupCoinPresentDataTarget.
        /// </summary>
        public class CoinPresentData
        {
            public Vector2Int targetSymbolIndex;
            public int presenterIndex;
            public int desinationIndex;

            public CoinPresentData(Vector2Int targetSymbolIndex, int presenterIndex)
            {
                this.targetSymbolIndex = targetSymbolIndex;
                this.presenterIndex = presenterIndex;
            }
        }
    }
}
