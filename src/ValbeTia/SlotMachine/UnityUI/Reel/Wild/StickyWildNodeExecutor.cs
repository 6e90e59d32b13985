/*
 * Abstract component that lets subclasses act on a generated node, given a localized destination.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild
{
    public abstract class StickyWildNodeExecutor : MonoBehaviour
    {
        public abstract void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination);
    }
}
