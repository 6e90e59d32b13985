/*
 * Runs a multi-layer wheel pop-out. One button press asks a string revealer for a list of result
 * keys, then spins each layer so its matching section lands, raising trigger events as layers and
 * the whole spin finish. Awake wires the button and caches each layer's section size and starting
 * rotation, and ExecutePreActiveSetup restores those rotations and clears per-show state before
 * each showing. Each layer's rotator calls back into OnSpinFinished. Once the finished count
 * reaches the layer count, the panel reports completion and may hide itself after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class JackpotWheelGame : PopOutPanel
    {
        [SerializeField]
        private StringJackpotResultRevealer keyGetter;
        [SerializeField]
        private LayerProperties[] layerPropertieses;
        [SerializeField]
        private UnityEngine.UI.Button spinButton;
        [SerializeField]
        private bool hideAfterSpinFinished = true;
        [SerializeField]
        private float postSpinFinishHidePanelDelay;

        /// <summary>
        /// Guards SpinButtonClicked so that a second press while layers are turning does not
        /// request another result.
        /// </summary>
        private bool spining = false;
        private int spinFinishedCount = 0;

        object[] parameters;
        List<string> resultKeys;
        string resultIdentifier;
        /// <summary>
        /// Set only when every layer has stopped; PostSpinRequestHide checks it, so a hide request
        /// before then is ignored.
        /// </summary>
        bool spinCompleted = false;

        protected void Awake()
        {
            spinButton.onClick.AddListener(SpinButtonClicked);

            // Init must run before any spin, because CalculateTotalRotation reads the
            // anglePerSection set there and PreSpinReset restores the rotation saved there.
            for (int i = 0; i < layerPropertieses.Length; ++i)
                layerPropertieses[i].Init();
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // Kept so the spin can pass the same parameters to the revealer later.
            this.parameters = parameters;
            spining = false;
            spinCompleted = false;
            spinFinishedCount = 0;

            spinButton.interactable = true;

            for (int i = 0; i < layerPropertieses.Length; ++i)
                layerPropertieses[i].PreSpinReset();
        }

        void SpinButtonClicked()
        {
            if (spining == false)
            {
                spining = true;
                spinButton.interactable = false;
                stateTriggerHandler.TriggerEvent("OnSpinStarted");

                // One evaluation is requested, and its first entry's first value is cast to a list
                // of keys read by layer index, so the list needs at least as many keys as there
                // are layers.
                resultKeys = (List<string>)keyGetter.EvaluateResult(new RevealResultEvaluator.CountProperties(1), randomer, parameters, out resultIdentifier).result[0][0];

                for (int i = 0; i < layerPropertieses.Length; ++ i)
                {
                    var targetLayerProperties = layerPropertieses[i];
                    // Copies the loop counter so each completion callback reports its own layer;
                    // without the copy, the lambda would capture the shared loop variable and see
                    // its final value.
                    int index = i;
                    // The target angle is the whole turns plus the section offset, multiplied by
                    // direction, so a direction of -1 turns the layer the other way.
                    targetLayerProperties.rotator.StartSpin(CalculateTotalRotation(targetLayerProperties, resultKeys[i]) * targetLayerProperties.direction, targetLayerProperties.duration, () => { OnSpinFinished(index); });
                }
            }
        }

        void OnSpinFinished(int layerIndex)
        {
            spinFinishedCount++;
            stateTriggerHandler.TriggerEvent("SpinFinished/" + layerIndex + "/" + resultKeys[layerIndex]);

            // Each layer's callback adds one, so completion fires once the count reaches the layer
            // count.
            if (spinFinishedCount >= layerPropertieses.Length)
                ExecuteAllSpinsFinished();

            spining = false;
        }

        void ExecuteAllSpinsFinished()
        {
            stateTriggerHandler.TriggerEvent("OnSpinFinished");
            stateTriggerHandler.TriggerEvent("ResultRevealFinished/" + resultIdentifier);

            spinCompleted = true;

            if (hideAfterSpinFinished == true)
            {
                // Invoke finds the method by name, so renaming GameCompleted breaks the delayed
                // hide; cancelling first keeps at most one hide pending.
                CancelInvoke("GameCompleted");
                Invoke("GameCompleted", postSpinFinishHidePanelDelay);
            }
        }

        /// <summary>
        /// Counts the sections before the first one whose key matches and converts that count to
        /// degrees on top of the whole turns. Example: 8 sections give 45 degrees each, so with 3
        /// rounds and the key at index 2 the result is 360*3 + 2*45 = 1170. If no key matches, the
        /// offset equals the section count, which adds one more full turn.
        /// </summary>
        float CalculateTotalRotation(LayerProperties targetLayerProperties, string targetKey)
        {
            float offset = 0;
            for (int i = 0; i < targetLayerProperties.anglePropertieses.Length; ++i)
            {
                if (targetLayerProperties.anglePropertieses[i].key != targetKey)
                    offset++;
                else
                    break;
            }

            return 360 * targetLayerProperties.totalSpinRound + (offset * targetLayerProperties.anglePerSection);
        }

        void GameCompleted()
        {
            Hide();
        }

        public void PostSpinRequestHide()
        {
            if (spinCompleted == true)
                GameCompleted();
        }

        [Serializable]
        public class LayerProperties
        {
            public GameObject spinObject;
            public int totalSpinRound;
            public int direction;
            public float duration;

            public CurveRotator rotator;

            [HideInInspector]
            public float anglePerSection;
            public AngleProperties[] anglePropertieses;

            [HideInInspector]
            public Vector3 originalEuler;

            public void Init()
            {
                // Sections are treated as evenly spaced; the per-entry angle field is not read in
                // this calculation.
                anglePerSection = 360f / anglePropertieses.Length;
                originalEuler = spinObject.transform.localEulerAngles;
            }

            public void PreSpinReset()
            {
                spinObject.transform.localEulerAngles = originalEuler;
            }

            [Serializable]
            public class AngleProperties
            {
                public float angle;
                public string key;
            }
        }

    }
}
