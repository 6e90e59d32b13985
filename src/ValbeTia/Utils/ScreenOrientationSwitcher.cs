/*
 * Forces the screen to a chosen orientation while enabled and, unless told otherwise, restores the
 * orientation recorded at enable time once disabled.
 */
using UnityEngine;

namespace ValbeTia.Utils
{
    public class ScreenOrientationSwitcher : MonoBehaviour
    {
        [SerializeField] private ScreenOrientation targetedScreenOrientation;
        private ScreenOrientation defaultOrientation;

        [SerializeField] private bool switchBackOnDisabled = true;

        private void OnEnable()
        {
            // This runs on every enable, so re-enabling records whatever orientation is current at
            // that moment.
            defaultOrientation = Screen.orientation;
            Screen.orientation = targetedScreenOrientation;
        }

        private void OnDisable()
        {
            if (switchBackOnDisabled)
            {
                Screen.orientation = defaultOrientation;
            }
        }
    }
}
