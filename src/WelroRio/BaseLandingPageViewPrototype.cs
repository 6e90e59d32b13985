/*
 * Adds an inspector-set landing page type, NONE by default, to the tournament view base.
 */
using UnityEngine;
using UnityEngine.Events;

namespace WelroRio
{
    public class BaseLandingPageViewPrototype : BaseTournamentViewPrototype
    {
        [Header("BaseLandingPageViewPrototype Attributes")]
        [SerializeField] protected LandingPageType pageType = LandingPageType.NONE;
    }
}
