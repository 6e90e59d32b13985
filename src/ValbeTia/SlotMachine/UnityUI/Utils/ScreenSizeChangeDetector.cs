/*
 * Polls the screen size every frame and fires an inspector-assigned UnityEvent whenever the width
 * or height differs from the last recorded size.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ScreenSizeChangeDetector : MonoBehaviour
    {
        [SerializeField] private UnityEvent onSizeChanged;
        private Vector2 defaultResolution;

        private void Awake()
        {
            defaultResolution = new Vector2(Screen.width, Screen.height);
        }

        private void Update()
        {
            if (defaultResolution.x != Screen.width || defaultResolution.y != Screen.height)
            {
                onSizeChanged.Invoke();
                // The baseline is reset after invoking, so a change such as 1920x1080 to 1080x1920
                // fires on that frame only.
                defaultResolution = new Vector2(Screen.width, Screen.height);
            }
        }
    }

}
