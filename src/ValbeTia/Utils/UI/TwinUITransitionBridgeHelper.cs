/*
 * Chains two UI transitions by passing transitionB's Show as the callback of transitionA's Hide.
 */
using UnityEngine;

namespace ValbeTia.Utils.UI
{
    public class TwinUITransitionBridgeHelper : MonoBehaviour
    {
        [SerializeField]
        UITransitionHandler transitionA;
        [SerializeField]
        UITransitionHandler transitionB;

        public void Execute()
        {
            // When B shows depends on when Hide invokes the callback it is given.
            transitionA.Hide(transitionB.Show);
        }
    }
}
