/*
 * Places each generated sticky wild node at its localized destination shifted by a fixed
 * serialized offset, without calling the base handling.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild {
    public class OffsetWildNodeExecutor : StickyWildNodeExecutor {

        [SerializeField]
        private Vector3 offSet;

        public override void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination) {
            generatedNode.transform.localPosition = localizedDestination + offSet;
        }
    }
}
