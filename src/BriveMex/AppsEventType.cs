/*
 * Names two application focus states, one for gaining focus and one for losing it.
 */
namespace BriveMex
{
    public enum AppsEventType
    {
        onFocus,
        outFocus
    }
}
