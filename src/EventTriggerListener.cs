/*
 * Forwards pointer, selection and drag events from the EventSystem to public delegates that other
 * scripts set, passing this GameObject. Get attaches or reuses one listener per object, so every
 * caller's handlers land on the same delegates. The drag handlers also move the object to follow
 * the pointer, limited to one axis by SetDir, but only while the matching delegate is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : EventTrigger {
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;

    public VoidDelegate onBeginDrag;
    public VoidDelegate onDrag;
    public VoidDelegate onEndDrag;

    private DragDir dragDir;

    /// <summary>
    /// Returns the existing component if there is one, otherwise adds one, so calling it twice on
    /// the same object yields the same listener.
    /// </summary>
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null) onSelect(gameObject);
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null) onUpdateSelect(gameObject);
    }

    public void SetDir(DragDir dir)
    {
        dragDir = dir;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The position update sits inside the null check, so an object with no onBeginDrag handler
        // is not moved at drag start; OnDrag and OnEndDrag follow the same rule.
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject);
            SetDraggedPosition(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag(gameObject);
            SetDraggedPosition(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null)
        {
            onEndDrag(gameObject);
            SetDraggedPosition(eventData);
        }
    }

    private void SetDraggedPosition(PointerEventData eventData)
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        var globalMousePos = new Vector3();
        // Converts the screen point to a world point on this RectTransform's plane using the press
        // camera; if that fails the object stays where it is.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            Vector3 pos = rt.position;
            // DragDir.Y keeps the current x and takes only the pointer's y, DragDir.X does the
            // reverse, and any other value moves the whole position to the pointer.
            if (dragDir == DragDir.Y)
            {
                pos.y = globalMousePos.y;
            }
            else if (dragDir == DragDir.X)
            {
                pos.x = globalMousePos.x;
            }
            else
            {
                pos = globalMousePos;
            }

            rt.position = pos;
        }
    }
}
