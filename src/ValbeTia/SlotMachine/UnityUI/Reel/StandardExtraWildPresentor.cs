/*
 * Stores the wild placements handed over by the base presentor's present step and turns them into
 * a list of positions sent through a serialized event. Unless holdForPresentation is set, this
 * happens at once; when held, an outside caller must invoke FireWildReelPresentation after
 * PresentExtraWild has stored the list. The positions are either each placement's destination or
 * the world position of each distinct reel column's object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
    public class StandardExtraWildPresentor : ExtraWildReelPresentor {

        public enum PresentParameterType {
            SymbolsPos,
            ReelPos
        }
        [SerializeField]
        private PresentParameterType parameterType;
        [SerializeField]
        private Vector3ListEvent onPresent;
        [SerializeField]
        private bool holdForPresentation;

        private List<PresentProperties> presentPropertieses;

        protected override void PrePresentExtraWild(List<PresentProperties> presentPropertieses) {

        }
        protected override void PresentExtraWild(List<PresentProperties> presentPropertieses) {
            // Kept in a field so that a held presentation can be fired later with the same
            // placements.
            this.presentPropertieses = presentPropertieses;
            if (!holdForPresentation) {
                FireWildReelPresentation();
            }
        }

        public void FireWildReelPresentation() {
            List<Vector3> localPositions = new List<Vector3>();
            if (parameterType == PresentParameterType.SymbolsPos) {
                for (int i = 0; i < presentPropertieses.Count; i++) {
                    localPositions.Add(presentPropertieses[i].destination);
                }
            } else if (parameterType == PresentParameterType.ReelPos) {
                //index for vertical column
                List<int> reelIndexs = new List<int>();
                for (int i = 0; i < presentPropertieses.Count; i++) {
                    // Duplicate columns are dropped but first-seen order is kept, e.g. x values 2,
                    // 2, 4 give reel indexes [2, 4] and two positions.
                    if (!reelIndexs.Contains((int)presentPropertieses[i].locationIndex.x)) {
                        reelIndexs.Add((int)presentPropertieses[i].locationIndex.x);
                    }
                }
                for (int i = 0; i < reelIndexs.Count; i++) {
                    // This branch adds world positions from transform.position, while the
                    // SymbolsPos branch adds destinations as given.
                    localPositions.Add(ReelObjects[reelIndexs[i]].transform.position);
                }
            }
            onPresent.Invoke(localPositions);
        }
    }
}
