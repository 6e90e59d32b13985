/*
 * Abstract base for elements a tournament navigator drives: each is bound to a navigator, reports
 * a string key, and has active and enable hooks that do nothing unless overridden.
 */
using UnityEngine;

namespace WelroRio
{
    public abstract class BaseNavigatorElementPrototype : MonoBehaviour
    {
        public abstract void Initialize(BaseTournamentNavigatorPrototype _navitor);

        public abstract string GetData();

        public virtual void SetActiveCondition() { }
        
        public virtual void SetDeActiveCondition() { }
        
        public virtual void SetEnableCondition() { }
        
        public virtual void SetDisableCondition() { }

    }
}
