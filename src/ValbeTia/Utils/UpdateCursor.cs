/*
 * Switches the cursor shape held by a HandleCursor in the scene as the pointer interacts with this
 * object. It shows a hand on enter, a click hand while pressed, and the default cursor on exit or
 * release. It handles both event-system callbacks and collider mouse messages.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValbeTia.Utils
{
    public class UpdateCursor : MonoBehaviour ,IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Found once in Start and reused by every handler.
        /// </summary>
        private HandleCursor cursor;
        void Start(){
            cursor = FindObjectOfType<HandleCursor>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            cursor.SetHand();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            cursor.SetMouse();
        }

        /// <summary>
        /// Releasing the button restores the default cursor even while the pointer is still over
        /// the object.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            cursor.SetMouse();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            cursor.SetHandClick();
        }

        void OnMouseEnter(){
            cursor.SetHand();
        }

        void OnMouseExit(){
            cursor.SetMouse();
        }
    }
}
