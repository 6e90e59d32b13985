/*
 * Fires onHoldAndFire over and over while a pointer is held on this object, and fires faster the
 * longer the hold lasts. The pointer handlers only set the pressed flag and stamp the press time.
 * FixedUpdate does all the firing and resets the speed-up once the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BetObjectButtonFunction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void OnHoldAndFire();
    public event OnHoldAndFire onHoldAndFire;
    private bool isPressedDown;
    float buttonHoldTime = 0f;

    float modifierWaitTime = 0f;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressedDown = true;
        buttonHoldTime = Time.realtimeSinceStartup;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressedDown = false;
    }

    private void FixedUpdate()
    {
        if (isPressedDown)
        {
            if (Time.realtimeSinceStartup - buttonHoldTime > 0.3f)
            {
                if(onHoldAndFire != null)
                {
                    onHoldAndFire();
                    // The stamp moves by an offset that shrinks on each fire, so the gaps get
                    // shorter: the first fire comes after 0.3 s, then gaps of 0.3, 0.2 and 0.1 s,
                    // and after that one fire on every FixedUpdate.
                    buttonHoldTime = Time.realtimeSinceStartup + modifierWaitTime;
                    modifierWaitTime -= 0.1f;
                }
            }
        }
        else
        {
            modifierWaitTime = 0f;
        }
    }
}
