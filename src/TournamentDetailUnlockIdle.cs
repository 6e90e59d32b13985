/*
 * Raises its event each time the Animator enters the attached state, which the detail view uses to
 * fade in its ongoing panel.
 */
using UnityEngine;
using UnityEngine.Events;

public class TournamentDetailUnlockIdle : StateMachineBehaviour
{
    public UnityEvent OnTournamentDetailUnlockIdleStateEnter = new UnityEvent();

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (OnTournamentDetailUnlockIdleStateEnter != null)
        {
            OnTournamentDetailUnlockIdleStateEnter.Invoke();
        }
    }
}
