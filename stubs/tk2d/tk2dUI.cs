// Stand-in for 2D Toolkit (tk2d) UI: clickable items whose Down/Up/Click/Release events fire on a click, and the scrollable area.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public struct tk2dUITouch
{
    public const int MOUSE_POINTER_FINGER_ID = 9999;

    public int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public TouchPhase phase;

    public tk2dUITouch(TouchPhase phase, int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime)
    {
        this.phase = phase;
        this.fingerId = fingerId;
        this.position = position;
        this.deltaPosition = deltaPosition;
        this.deltaTime = deltaTime;
    }
}

// A clickable item. A click (SimulateClick, or the event system's pointer click on an enabled item) raises OnDown, OnUp, OnClick and OnRelease in that order.
public class tk2dUIItem : MonoBehaviour, IPointerClickHandler
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    bool isPressed;
    tk2dUITouch touch;

    public bool IsPressed { get { return isPressed; } }
    public tk2dUITouch Touch { get { return touch; } }

    public void SimulateClick()
    {
        Press(new tk2dUITouch(TouchPhase.Began, tk2dUITouch.MOUSE_POINTER_FINGER_ID, Vector2.zero, Vector2.zero, 0f));
        Release();
    }

    // A touch reaches only an enabled item on an active object.
    public void OnPointerClick(PointerEventData eventData)
    {
        // In 2D Toolkit itself, tk2dUIManager's own raycasts pass touches to the item, not the
        // EventSystem. In this stub, a pointer click runs the whole press and release at once, so
        // no press is ever held between frames.
        if (isActiveAndEnabled) SimulateClick();
    }

    public bool Press(tk2dUITouch touch)
    {
        if (isPressed) return false;
        this.touch = touch;
        isPressed = true;
        if (OnDown != null) OnDown();
        if (OnDownUIItem != null) OnDownUIItem(this);
        return true;
    }

    public void Release()
    {
        if (!isPressed) return;
        isPressed = false;
        if (OnUp != null) OnUp();
        if (OnUpUIItem != null) OnUpUIItem(this);
        if (OnClick != null) OnClick();
        if (OnClickUIItem != null) OnClickUIItem(this);
        if (OnRelease != null) OnRelease();
        if (OnReleaseUIItem != null) OnReleaseUIItem(this);
    }

    void OnDisable()
    {
        isPressed = false;
    }
}

// A scrollable area: Value (0..1) places the content container along the scroll axis.
public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    public GameObject contentContainer;
    public tk2dUIItem backgroundUIItem;
    public Axes scrollAxes = Axes.YAxis;
    public bool allowSwipeScrolling = true;
    public bool allowScrollWheel = true;

    [SerializeField] float contentLength = 1f;
    [SerializeField] float visibleAreaLength = 1f;
    float percent;

    public event Action<tk2dUIScrollableArea> OnScroll;

    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = Mathf.Max(0f, value); Place(); }
    }

    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set { visibleAreaLength = Mathf.Max(0f, value); Place(); }
    }

    public float Value
    {
        get { return percent; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v != percent)
            {
                percent = v;
                Place();
                if (OnScroll != null) OnScroll(this);
            }
        }
    }

    void Place()
    {
        if (contentContainer == null) return;
        float offset = Mathf.Max(0f, contentLength - visibleAreaLength) * percent;
        Vector3 p = contentContainer.transform.localPosition;
        if (scrollAxes == Axes.XAxis) p.x = -offset;
        else p.y = offset;
        contentContainer.transform.localPosition = p;
    }
}
