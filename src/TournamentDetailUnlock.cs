/*
 * Raises its event each time the Animator enters the attached state, which the detail view uses to
 * raise OnTournamentUnlock.
 */
using UnityEngine;
using UnityEngine.Events;

public class TournamentDetailUnlock : StateMachineBehaviour
{
    public UnityEvent OnTournamentDetailUnlockStateEnter = new UnityEvent();

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnTournamentDetailUnlockStateEnter != null)
        {
            OnTournamentDetailUnlockStateEnter.Invoke();
        }
    }
}
