// Project class (was missing): the desktop mouse cursor that UpdateCursor switches between pointer, hand and pressed hand.
using UnityEngine;

namespace ValbeTia.Utils
{
    public class HandleCursor : MonoBehaviour
    {
        public Texture2D mouseTexture;
        public Texture2D handTexture;
        public Texture2D handClickTexture;
        public Vector2 hotSpot = Vector2.zero;

        void Start()
        {
            SetMouse();
        }

        public void SetMouse()
        {
            Cursor.SetCursor(mouseTexture, hotSpot, CursorMode.Auto);
        }

        public void SetHand()
        {
            Cursor.SetCursor(handTexture, hotSpot, CursorMode.Auto);
        }

        public void SetHandClick()
        {
            Cursor.SetCursor(handClickTexture, hotSpot, CursorMode.Auto);
        }
    }
}
