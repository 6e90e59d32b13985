/*
 * VIP landing tab; it adds nothing to BaseLandingTabViewPrototype.
 */
namespace WelroRio
{
    public class TabVIPView : BaseLandingTabViewPrototype
    {
    }
}
