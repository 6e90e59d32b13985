/*
 * Base for the landing tab views: adds a serialized tab type, defaulting to NONE, to
 * BaseTournamentViewPrototype; its Awake only calls the base.
 */
using UnityEngine;

namespace WelroRio
{
    public class BaseLandingTabViewPrototype : BaseTournamentViewPrototype
    {
        #region BaseLandingTabViewPrototype Attributes
        [Header ("BaseLandingTabViewPrototype Attributes")]
        [SerializeField]
        protected LandingTabType tabType = LandingTabType.NONE;
        #endregion
        
        protected override void Awake()
        {
            base.Awake();
        }				
    }
}
