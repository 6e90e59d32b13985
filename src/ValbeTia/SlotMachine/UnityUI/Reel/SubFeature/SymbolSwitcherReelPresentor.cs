/*
 * Presents a symbol-switch sub-feature. When a result arrives, the sprite configured for the
 * sub-feature's target symbol is looked up, kept in currentSpriteReference and broadcast. Any
 * foreground symbol generated later whose id is the main target id gets that sprite. When the
 * executor reaches the Wild state, a coroutine waits prePresentDelay and then triggers a state
 * event. When it reaches the Stopped state, the switcher symbol objects are collected, and after
 * preNotifySymbolDelay each one gets a switch-back event and the whole set is broadcast.
 */
using System.Collections;
using System.Collections.Generic;
using Reel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ValbeTia.Reel;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils.Animation;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature {

    [System.Serializable]
    public class SpriteEvent : UnityEvent<Sprite> { }

    [System.Serializable]
    public class SymbolObjectsEvent : UnityEvent<ReelObjectSymbol[]> { }

    [System.Serializable]
    public class GameObjectsEvent : UnityEvent<GameObject[]> { }

    [System.Serializable]
    public class ReelObjectsEvent : UnityEvent<ReelObject[]> { }

    public class SymbolSwitcherReelPresentor : SubFeatureResultPresentor {

        [SerializeField]
        private SpriteEvent targetSymbolSpriteCaller;
        [SerializeField]
        private SymbolObjectsEvent stoppedPresentationCaller;

        [SerializeField]
        private SymbolSpriteReference[] symbolSpriteReferences;


        [SerializeField]
        private float prePresentDelay;

        [SerializeField]
        private float preNotifySymbolDelay;

        /// <summary>
        /// Set by ExecuteSubFeatureResult and read by OnAppliedForegroundSymbolGenerated, so
        /// symbols generated before a result arrives use the previous reference.
        /// </summary>
        private SymbolSpriteReference currentSpriteReference;

        /// <summary>
        /// The delay is read when the Wild coroutine starts, so a change only affects presentations
        /// started afterwards.
        /// </summary>
        public void SetPrePresentDelay(float value) {
            prePresentDelay = value;
        }

        protected override void ExecuteSetup(ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfos) {

        }

        protected override void ExecuteSubFeatureResult(ReelResultPresentExecutor.ResultPresentProperties presentProperties) {
            // Id 0 is rejected: nothing is broadcast and currentSpriteReference keeps its earlier
            // value.
            if (CurrentSubFeatureData.targetSymbol == 0) {
                Debug.LogError("invalid symbol id reaceived");
                return;
            }
            SymbolSpriteReference spriteRef = SwitchTargetSymbolSprite(CurrentSubFeatureData.targetSymbol);
            targetSymbolSpriteCaller.Invoke(spriteRef.sprite);
        }

        protected override void ExecuteSubFeatureChangeState(ReelResultPresentExecutor.ExecutorState targetState) {
            switch (targetState) {
                case ReelResultPresentExecutor.ExecutorState.Wild:
                    // Run as a coroutine so the delay does not block the state change.
                    StartCoroutine(ExecutePresentation());
                    break;
                case ReelResultPresentExecutor.ExecutorState.Stopped:
                    // The symbols are collected now, at the state change, not after the notify
                    // delay.
                    List<ReelObjectSymbol> symbolObjects = GetSwitcherSymbolObjects();
                    StartCoroutine(ExecuteNotifySymbol(symbolObjects));
                    break;
            }
        }

        protected override void ExecuteSubFeatureSkip() {

        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj) {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

            // The base handling runs first. The sprite is swapped only while the presentation is
            // valid and only for the main target symbol.
            if (IsPresentationValid() && targetSymbolObj.Id == MainTargetSymbolId) {
                // A UI Image on the symbol itself takes priority over a SpriteRenderer in its
                // children.
                if (targetSymbolObj.GetComponent<Image>() != null) {
                    Image image = targetSymbolObj.GetComponent<Image>();
                    image.sprite = currentSpriteReference.sprite;
                    // A zero overrideSize means the existing size is kept. The SpriteRenderer path
                    // never uses overrideSize.
                    if (currentSpriteReference.overrideSize != Vector2.zero) {
                        image.rectTransform.sizeDelta = currentSpriteReference.overrideSize;
                    }
                } else if (targetSymbolObj.GetComponentInChildren<SpriteRenderer>() != null) {
                    targetSymbolObj.GetComponentInChildren<SpriteRenderer>().sprite = currentSpriteReference.sprite;
                }
            }
        }

        private IEnumerator ExecutePresentation() {
            yield return new WaitForSeconds(prePresentDelay);
            stateReporter.TriggerEvent("StartSymbolSwitcherPresentation");
        }
        private IEnumerator ExecuteNotifySymbol(List<ReelObjectSymbol> symbolObjects) {
            yield return new WaitForSeconds(preNotifySymbolDelay);
            // Every symbol gets its switch-back event before the array is broadcast.
            for (int i = 0; i < symbolObjects.Count; i++) {
                symbolObjects[i].FireEvent("SymbolSwitchBack");
            }
            stoppedPresentationCaller.Invoke(symbolObjects.ToArray());
        }

        private SymbolSpriteReference SwitchTargetSymbolSprite(int targetSymbolId) {
            currentSpriteReference = GetSymbolSprite(targetSymbolId);
            return currentSpriteReference;
        }

        private SymbolSpriteReference GetSymbolSprite(int targetSymbolId) {
            // Returns the first reference whose symbolId matches. A null array or no match returns
            // null.
            if (symbolSpriteReferences == null) { return null; }
            for (int i = 0; i < symbolSpriteReferences.Length; i++) {
                if (symbolSpriteReferences[i].symbolId == targetSymbolId) {
                    return symbolSpriteReferences[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Inspector-configured mapping from a symbol id to its replacement sprite and an optional
        /// UI size.
        /// </summary>
        [System.Serializable]
        public class SymbolSpriteReference {
            public int symbolId;
            public Sprite sprite;

            public Vector2 overrideSize;
        }

    }
}
