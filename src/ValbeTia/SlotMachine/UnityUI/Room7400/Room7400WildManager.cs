/*
 * Coordinates green-key wild frames across several wild presenters during free spins. Each
 * presenter calls CaptureGeneratedFrameList2 once its pending frames exist, and only the call that
 * brings the count up to wildPresenters.Length does the work. That call gathers each presenter's
 * generated-frame list and selects not-yet-animated frames with GreenKeyID. For each one, in every
 * other presenter, it spawns a copy at the origin cell, flies it to the same cell index, and then
 * replaces that cell's symbol with the green key. A coroutine waits for swapComplete, repairs big
 * symbols, resets the round state, and raises onComplete, which the presenters poll. moveComplete
 * and swapComplete are single flags shared by all flights and swaps in a round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;


namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    [Serializable]
    public class Room7400WildProperty
    {
        [SerializeField] private int symbolID;
        [SerializeField] private GameObject symbolPrefab;

        public int GetSymbolId()
        {
            return symbolID;
        }

        public GameObject GetPrefab()
        {
            return symbolPrefab;
        }
    }

    [Serializable]
    public class PendingFrames
    {
        public int symbolID;
        public Vector2Int frameIndex;

        public PendingFrames(int symbolId, Vector2Int indexPos)
        {
            this.symbolID = symbolId;
            this.frameIndex = indexPos;
        }
    }

    [Serializable]
    public class GeneratedFrames
    {
        public int symbolID;
        public Vector2Int frameIndex;
        public GameObject framePrefab;
        public bool frameAnimated;
        public bool selfDestory;

        public GeneratedFrames(GameObject go, Vector2Int indexPos, int id, bool animated, bool self_destory)
        {
            this.framePrefab = go;
            this.frameIndex = indexPos;
            this.symbolID = id;
            this.frameAnimated = animated;
            this.selfDestory = self_destory;
        }

        public void TriggerPrefabEvent(string eventKey)
        {
            this.framePrefab.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(eventKey);
        }
    }

    [Serializable]
    public class CrossFrame
    {
        public int symbolID;
        public int reelSet;
        public Vector2Int frameIndex;
    }
    
    public class Room7400WildManager : MonoBehaviour
    {
        #region References
        [SerializeField] private Room7400WildPresenter[] wildPresenters;
        /// <summary>
        /// Counts CaptureGeneratedFrameList2 calls in the current round; reset to 0 when the round
        /// finishes.
        /// </summary>
        private int involedPresenter = 0;

        /// <summary>
        /// One entry per presenter and cell whose green-key frame must be copied to the other
        /// presenters.
        /// </summary>
        private List<CrossFrame> crossFrameList = new List<CrossFrame>();
        /// <summary>
        /// Maps each presenter index to that presenter's own list as returned by
        /// GetGeneratedFrameList. Frames added through that list are therefore seen by the
        /// presenter. Cleared at the end of each round.
        /// </summary>
        private Dictionary<int, List<GeneratedFrames>> involvedPresenterListDictionary = 
            new Dictionary<int, List<GeneratedFrames>>();

        /// <summary>
        /// Keeps a second preparation from starting until onWaitMoveComplete clears it.
        /// </summary>
        private bool doingPreparation = false;
        /// <summary>
        /// moveComplete is raised by the first flight to land, which releases every waiting swap.
        /// swapComplete is raised by the first swap, or at once when there is nothing to cross.
        /// </summary>
        private bool moveComplete = false, swapComplete = false, onComplete = false;

        private int currentZPos;
        /// <summary>
        /// Each call to CalculateZPositionToTheTarget appends here, so later frames get lower Z
        /// values. The presenters clear it after swapping frames to wilds.
        /// </summary>
        private List<int> listOfZPosition = new List<int>();
        #endregion       

        #region Input Parameter
        [Header("Presentation Settings")]
        [SerializeField] private int GreenKeyID = 8031;
        [SerializeField] private float moveDuration = 1.0f;
        [SerializeField] private float scaleFactor_Big = 1.4f;
        [SerializeField] private float scaleFactor_Small = 1.5f;

        #endregion

        #region Manager Method
        public bool GetIsSkip()
        {
            // Only the first presenter's skip flag is consulted for every flight and scale step.
            return this.wildPresenters[0].GetIsSkip();
        }

        public bool GetOnComplete()
        {
            return this.onComplete;
        }

        public int GetZPositionForTheFrame()
        {
            return CalculateZPositionToTheTarget();
        }
        
        /// <summary>
        /// onComplete is cleared on every call, so presenters waiting on it block until the round
        /// ends. With 2 presenters, for example, the first call raises the count to 1 and returns.
        /// The second raises it to 2 and runs the round.
        /// </summary>
        public void CaptureGeneratedFrameList2()
        {
            onComplete = false;
            involedPresenter++;
            if (involedPresenter != wildPresenters.Length || doingPreparation)
                return;

            doingPreparation = true;

            SetupManagerDictonary();
            SetupCrossFrameList();

            if (crossFrameList.Count > 0)
            {
                ExecuteSubPresentation();
            }
            else
            {
                // With nothing to cross, the wait coroutine finishes without any flight or swap.
                swapComplete = true;
            }     

            StartCoroutine(onWaitMoveComplete());
        }

        private void ExecuteSubPresentation()
        {
            // Run thru CrossList
            for (int m = 0; m < crossFrameList.Count; m++)
            {
                CrossFrame targetFrame = crossFrameList[m];

                // Run thru All Presentors, to find requirement
                for (int n = 0; n < wildPresenters.Length; n++)
                {
                    // If this is NOT the origin, then need Cross SubPresentation.
                    if (targetFrame.reelSet != n)
                    {
                        ExecutePresentationPreparation(targetFrame, n);
                    }
                }
            }
        }

        /// <summary>
        /// The destination is the same cell index on the target presenter's reels. The swap
        /// coroutine starts even when no motion frame was spawned.
        /// </summary>
        private void ExecutePresentationPreparation(CrossFrame targetFrame, int targetPresenterIndex)
        {
            Vector2Int targetIndex = targetFrame.frameIndex;
            Vector3 destinationPos = wildPresenters[targetPresenterIndex].GetForegroundSymbolPosition(targetIndex.x, targetIndex.y);

            GameObject tempGO = GenerateMotionFrame(targetFrame, targetPresenterIndex);
            if (tempGO != null)
            {
                StartCoroutine(ExecuteFlyFrame(tempGO, destinationPos));
            }

            StartCoroutine(SwapToWildKeySymbol(targetFrame, targetPresenterIndex));
        }

        /// <summary>
        /// LeanTween moves the frame. This loop only measures moveDuration and, on skip, kills the
        /// tween and snaps the frame to the destination.
        /// </summary>
        IEnumerator ExecuteFlyFrame(GameObject targetFrameGO, Vector3 destinationPos)
        {
            LeanTweenMotionHelper tweenHelper = targetFrameGO.GetComponent<LeanTweenMotionHelper>();
            tweenHelper.SetDuration(this.moveDuration);
            tweenHelper.TweenMoveWorldPos(destinationPos);

            // Style Management
            targetFrameGO.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("OnMoving");
            StartCoroutine(ChangeObjectScale(targetFrameGO)); 

            // Timming Control
            float elaspedTime = 0f;
            while (elaspedTime < this.moveDuration)
            {
                if (GetIsSkip())
                {
                    tweenHelper.KillTween();
                    targetFrameGO.transform.position = destinationPos;
                    break;
                }

                elaspedTime += Time.deltaTime;
                yield return null;
            }

            // Completed-Control to Reset back the Style and Z-Position
            targetFrameGO.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("StopMoving");
            targetFrameGO.transform.localScale = Vector3.one;
            // After landing, the frame takes a new Z value from the shared sequence.
            targetFrameGO.transform.LeanSetLocalPosZ(GetZPositionForTheFrame());

            moveComplete = true;
        }

        IEnumerator onWaitMoveComplete()
        {
            yield return new WaitUntil(() => swapComplete == true);

            // Big symbols are repaired only after the swaps, and onComplete is raised together
            // with the reset of every round flag.
            RemoveAllFromCrossList();       
            RepairBigSymbol();

            involvedPresenterListDictionary.Clear();
            this.onComplete = true;
            this.doingPreparation = false;
            this.moveComplete = false;
            this.swapComplete = false;
            involedPresenter = 0;
        }

        /// <summary>
        /// Spawns the green prefab at the origin cell's world position and parents it under the
        /// target presenter's frame pool. The new frame is recorded in the target's list as not yet
        /// animated, with selfDestory true when that cell already held a frame there.
        /// </summary>
        private GameObject GenerateMotionFrame(CrossFrame targetFrame, int targetPresenterIndex)
        {
            Vector2Int targetIndex = targetFrame.frameIndex;
            Vector3 originPos = wildPresenters[targetFrame.reelSet].GetForegroundSymbolPosition(targetIndex.x, targetIndex.y);
            GameObject tempGenerated = GetGreenPrefab(targetPresenterIndex);

            // Generate a Same Frame on Another Layer/Reels(Stick on Attached Object)
            GameObject newFrameObject = Instantiate(tempGenerated, originPos, Quaternion.identity);
            newFrameObject.transform.SetParent(wildPresenters[targetPresenterIndex].framePool.transform);

            newFrameObject.transform.LeanSetLocalPosZ(GetZPositionForTheFrame());
            newFrameObject.transform.localScale = Vector3.one;

            bool isForegroundGenerated = false;
            if(wildPresenters[targetPresenterIndex].IsTheTargetBeenGenerated(targetIndex))
            {
                isForegroundGenerated = true;
            }

            wildPresenters[targetPresenterIndex].GetGeneratedFrameList().Add(
                new GeneratedFrames(newFrameObject, targetIndex, GreenKeyID, false, isForegroundGenerated)
            );
            return newFrameObject;
        }

        /// <summary>
        /// Returns the target presenter's prefab for GreenKeyID, or null when none is configured.
        /// </summary>
        private GameObject GetGreenPrefab(int reelSet)
        {
            for (int v = 0; v < wildPresenters[reelSet].GetWildProperty().Length; v++)
            {
                Room7400WildProperty tempProperty = wildPresenters[reelSet].GetWildProperty()[v];

                if (tempProperty.GetSymbolId() == GreenKeyID)
                {
                    return tempProperty.GetPrefab();
                }
            }

            return null;
        }

        /// <summary>
        /// duration is moveDuration times 0, so the scale-up loop never runs and the scale is
        /// multiplied straight away by scaleFactor_Small, for example from 1 to 1.5.
        /// MakeObjectDisappear also has zero duration and leaves that scale. ExecuteFlyFrame then
        /// sets the scale back to one when the flight ends.
        /// </summary>
        IEnumerator ChangeObjectScale(GameObject targetFrameGo)
        {
            float elaspedTime = 0;
            float duration = this.moveDuration * 0f;
            Vector3 scaleForm = targetFrameGo.transform.localScale;
            Vector3 scaleTo = new Vector3(this.scaleFactor_Big, this.scaleFactor_Big, this.scaleFactor_Big);

            // Scale Up Frame
            while (elaspedTime < duration)
            {
                if (GetIsSkip())
                {
                    targetFrameGo.transform.localScale = Vector3.one;
                    yield break;
                }

                elaspedTime += Time.deltaTime;
                targetFrameGo.transform.localScale = Vector3.Lerp(scaleForm, scaleTo, elaspedTime);
                yield return null;
            }
          
            // Merge Scaling from Both Method Together
            Vector3 _newScale = targetFrameGo.transform.localScale * scaleFactor_Small;

            // Start Fade Out
            StartCoroutine(MakeObjectDisappear(targetFrameGo, _newScale));
        }

        IEnumerator MakeObjectDisappear(GameObject targetFrameGo, Vector3 targetScale)
        {
            // Scale Down Frame
            float elaspedTime = 0;
            float duration = this.moveDuration * 0f;

            while (elaspedTime < duration)
            {
                if (GetIsSkip())
                {
                    targetFrameGo.transform.localScale = Vector3.one;
                    yield break;
                }

                elaspedTime += Time.deltaTime;
                targetFrameGo.transform.localScale = Vector3.Lerp(targetScale, Vector3.zero, elaspedTime);
                yield return null;
            }

        }

        /// <summary>
        /// After moveComplete, this scans the origin presenter's symbol objects for the cross cell
        /// and replaces the same location on the target presenter's reels with GreenKeyID.
        /// </summary>
        IEnumerator SwapToWildKeySymbol(CrossFrame targetCrossFrame, int reelSet)
        {
            yield return new WaitUntil(() => moveComplete == true);

            List<ReelObjectSymbol> _currentSymObjList = new List<ReelObjectSymbol>();
            _currentSymObjList = wildPresenters[targetCrossFrame.reelSet].GetReelController().GetSymbolObjects();
            for (int i = 0; i < _currentSymObjList.Count; i++)
            {
                Vector2 symLocationIndex = _currentSymObjList[i].LocationIndex;

                if (symLocationIndex == targetCrossFrame.frameIndex)
                {
                    wildPresenters[reelSet].GetReelController().ReplaceForegroundSymbol(this.GreenKeyID,
                    (int)symLocationIndex.x, (int)symLocationIndex.y);
                }
            }

            swapComplete = true;
        }

        /// <summary>
        /// Starts at -11 and subtracts 1 per stored value. The first call returns -11, the second
        /// -12 and the third -13, and each result is stored for the next call.
        /// </summary>
        private int CalculateZPositionToTheTarget()
        {
            currentZPos = -11;
          
            if (listOfZPosition.Count <= 0)
            {
                listOfZPosition.Add(currentZPos);
                return currentZPos;
            }

            for (int i = 0; i < listOfZPosition.Count; i++)
            {
                currentZPos--;
            }

            listOfZPosition.Add(currentZPos);
            return currentZPos;
        }

        public void ClearListOfZPosition()
        {
            if (listOfZPosition.Count <= 0)
                return;
            
            listOfZPosition.Clear();
        }
        #endregion

        #region Utilities Method
        /// <summary>
        /// Only GreenKeyID frames that have not animated yet and are not already listed for their
        /// presenter become cross frames.
        /// </summary>
        private void SetupCrossFrameList()
        {
            foreach (KeyValuePair<int, List<GeneratedFrames>> dicprop in involvedPresenterListDictionary)
            {
                int presenterIndex = dicprop.Key;
                for (int x = 0; x < dicprop.Value.Count; x++)
                {
                    GeneratedFrames tempFrame = dicprop.Value[x];

                    if (tempFrame.symbolID == GreenKeyID && !IsInCrossList(tempFrame.frameIndex, presenterIndex) &&
                        !tempFrame.frameAnimated)
                    {
                        CrossFrame newFrameMoving = SetupCrossFrameProperty(presenterIndex, tempFrame);
                        crossFrameList.Add(newFrameMoving);
                    }
                }
            }
        }

        private CrossFrame SetupCrossFrameProperty(int targetReelSet, GeneratedFrames targetFrame)
        {
            return new CrossFrame
            {
                reelSet = targetReelSet,
                symbolID = targetFrame.symbolID,
                frameIndex = targetFrame.frameIndex
            };
        }

        private bool IsInCrossList(Vector2Int locIndex, int reelSet)
        {
            for (int j = 0; j < crossFrameList.Count; j++)
            {
                if (crossFrameList[j].frameIndex == locIndex && crossFrameList[j].reelSet == reelSet)
                {
                    return true;
                }
            }
            return false;
        }

        private void RemoveAllFromCrossList()
        {
            if (crossFrameList.Count <= 0)
                return;

            crossFrameList.Clear();
            crossFrameList = new List<CrossFrame>();
        }

        private void RepairBigSymbol()
        {
            for (int i = 0; i < wildPresenters.Length; i++)
            {
                wildPresenters[i].RepairBigSymbol();
            }
        }

        /// <summary>
        /// Stops at the first index already present, so once index 0 is stored no presenter is
        /// added. The dictionary is cleared after each round, so every round starts empty.
        /// </summary>
        private void SetupManagerDictonary()
        {
            for (int v = 0; v < wildPresenters.Length; v++)
            {
                if (involvedPresenterListDictionary.ContainsKey(v))
                    return;

                involvedPresenterListDictionary.Add(v, wildPresenters[v].GetGeneratedFrameList());
            }
        }
        #endregion
    }
}
