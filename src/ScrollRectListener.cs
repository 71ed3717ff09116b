/*
 * Forwards begin-drag, drag and end-drag events received by a row to the ScrollRect given through
 * SetScrollRect, so dragging on a row still scrolls the list around it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hands the drags on a list row to the scroll view around it.
/// </summary>
public class ScrollRectListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    ScrollRect scrollRect;

    /// <summary>
    /// Returns the existing listener or adds one, so calling this twice on a row never stacks two
    /// forwarders.
    /// </summary>
    public static ScrollRectListener GetGameobject(GameObject go)
    {
        ScrollRectListener listener = go.GetComponent<ScrollRectListener>();
        if (listener == null)
            listener = go.AddComponent<ScrollRectListener>();
        return listener;
    }

    public void SetScrollRect(ScrollRect rect)
    {
        scrollRect = rect;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Until SetScrollRect is called, the row receives drags and drops them.
        if (scrollRect != null)
            scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
            scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
            scrollRect.OnEndDrag(eventData);
    }
}
