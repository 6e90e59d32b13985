/*
 * When an enforcer presentation starts, this finds which reel objects contain any of the targeted
 * symbols. It keeps that array for subclasses through InvolvedReelObjects and passes it to the
 * serialized event. Ending a presentation does nothing here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel.Stripe;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature
{
    public abstract class ReelSymbolEnforcer : SymbolEnforcer
    {
        [SerializeField]
        private ReelObjectsEvent startPresentationCaller;

        /// <summary>
        /// Replaced on each start and null until the first start.
        /// </summary>
        private ReelObject[] involvedReelObjects;

        protected ReelObject[] InvolvedReelObjects { get => involvedReelObjects; }

        protected override void StartEnforcerPresentation(List<ReelObjectSymbol> targetedSymbolObjects)
        {
            this.involvedReelObjects = this.IdentifyInvoledReelObjects(targetedSymbolObjects);
            this.startPresentationCaller.Invoke(this.involvedReelObjects);
        }

        protected override void EndEnforcerPresentation(List<ReelObjectSymbol> targetedSymbolObjects) { }

        private ReelObject[] IdentifyInvoledReelObjects(List<ReelObjectSymbol> targetedSymbolObjects)
        {
            List<ReelObject> involvedReelObjects = new List<ReelObject>();

            // The result keeps the order of ReelObjects. Each reel is added at most once, because
            // the inner loop stops at its first matching symbol. An empty target list yields an
            // empty array.
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                bool valid = false;
                for (int j = 0; j < targetedSymbolObjects.Count; j++)
                {
                    if (ReelObjects[i].Contains(targetedSymbolObjects[j]))
                    {
                        valid = true;
                        break;
                    }
                }

                if (valid)
                    involvedReelObjects.Add(ReelObjects[i]);

            }

            return involvedReelObjects.ToArray();
        }
    }
}
