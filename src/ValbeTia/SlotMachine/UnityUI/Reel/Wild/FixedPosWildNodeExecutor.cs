/*
 * Moves each generated wild node to the world position of the serialized reference transform and
 * ignores the destination it is given.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild
{
    public class FixedPosWildNodeExecutor : StickyWildNodeExecutor
    {
        [SerializeField]
        private Transform refPos;

        public override void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination)
        {
            generatedNode.transform.position = refPos.position;
        }
    }
}
