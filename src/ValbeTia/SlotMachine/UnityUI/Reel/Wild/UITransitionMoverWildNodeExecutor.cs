/*
 * Instead of placing a generated sticky wild node directly, this drives the node's
 * UITransitionHandler move transition to the localized destination and shows it. Nodes without
 * that handler are left untouched, and the base handling is never called.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild {
    public class UITransitionMoverWildNodeExecutor : StickyWildNodeExecutor {

        [SerializeField]
        private bool useCurrentPosAsStartPos=false;

        public override void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination) {
            UITransitionHandler transitionHandler = generatedNode.GetComponent<UITransitionHandler>();
            if (transitionHandler == null) { return; }
            // When false, the transition starts from whatever startPos is already configured on
            // the move executor.
            if (useCurrentPosAsStartPos) {
                transitionHandler.transformMoveTransitionExecutor.startPos = generatedNode.transform.localPosition;
            }
            transitionHandler.transformMoveTransitionExecutor.endPos = localizedDestination;
            transitionHandler.Show();
        }
    }
}
