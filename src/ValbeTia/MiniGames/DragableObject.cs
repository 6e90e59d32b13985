/*
 * Lets a UI Image be dragged with the pointer while it keeps the offset from where it was grabbed.
 * A drag only starts when a Canvas exists on the object or one of its parents. Each pointer event
 * is projected into a reference rect, and the object is placed at that point plus the offset
 * recorded on the first hit. With dragOnSurfaces, the reference rect follows whatever is under the
 * pointer, and the object takes that rect's rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValbeTia.MiniGames
{
    [RequireComponent(typeof(Image))]
    public class DragableObject : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// True: the rect under the pointer is the projection plane. False: the canvas is.
        /// </summary>
        public bool dragOnSurfaces = true;
        private GameObject m_DraggingIcon;
        private RectTransform m_DraggingPlane;
        private Vector3 beginPosOffset = Vector3.zero;
        /// <summary>
        /// Set on begin-drag, so the first successful projection records beginPosOffset.
        /// </summary>
        private bool isInitial;

        public void OnBeginDrag(PointerEventData eventData)
        {
            var canvas = FindInParents<Canvas>(gameObject);
            // With no Canvas above, the drag is ignored; on a first drag m_DraggingIcon stays null
            // and OnDrag does nothing.
            if (canvas == null)
                return;
            m_DraggingIcon = gameObject;

            if (dragOnSurfaces)
                m_DraggingPlane = transform as RectTransform;
            else
                m_DraggingPlane = canvas.transform as RectTransform;
            isInitial = true;
            SetDraggedPosition(eventData);
        }

        public void OnDrag(PointerEventData data)
        {
            if (m_DraggingIcon != null)
                SetDraggedPosition(data);
        }

        private void SetDraggedPosition(PointerEventData data)
        {
            if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
                m_DraggingPlane = data.pointerEnter.transform as RectTransform;

            var rt = m_DraggingIcon.GetComponent<RectTransform>();
            Vector3 globalMousePos;
            // If the pointer cannot be projected onto the plane, the object stays where it is for
            // this event.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
            {
                if (isInitial)
                {
                    isInitial = false;
                    // Example: the object is at (10,0,0) and the first hit is at (8,0,0), giving
                    // an offset of (2,0,0). When the pointer later reaches (20,0,0), the object
                    // moves to (22,0,0).
                    beginPosOffset = (rt.position - globalMousePos);
                }
                rt.position = globalMousePos + beginPosOffset;
                rt.rotation = m_DraggingPlane.rotation;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isInitial = false;
        }

        /// <summary>
        /// Finds a component in the given object or any of its parents.
        /// </summary>

        static public T FindInParents<T>(GameObject go) where T : Component
        {
            if (go == null) return null;
            var comp = go.GetComponent<T>();

            if (comp != null)
                return comp;

            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
            return comp;
        }

    }
}
