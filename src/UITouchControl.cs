/*
 * Turns pointer events on this UI element into static events: swipeStart when a drag begins,
 * uiSwipe on each drag step, swipeEnd on release, and onClick with the click position. Because the
 * events are static, all instances share them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class UITouchControl : MonoBehaviour, IPointerDownHandler,IPointerClickHandler, IDragHandler, IPointerUpHandler, IBeginDragHandler
{
    private Vector2 startSwipe, lastSwipePos;


    public delegate void UISwipe(Vector2 swipeValue, Vector2 startPos,Vector2 delta);

    public static event UISwipe uiSwipe;
    public static event Action swipeStart;
    public static event Action swipeEnd;
    public static event Action<Vector2> onClick;

    public void OnBeginDrag(PointerEventData data)
    {
        // pressPosition is where the pointer first went down, not where the drag began, so the
        // swipe includes the movement made before the drag threshold.
        startSwipe = data.pressPosition;
        if (swipeStart != null)
            swipeStart();
    }
    public void OnDrag(PointerEventData data)
    {
        if (uiSwipe != null)
            uiSwipe(data.position, startSwipe, data.delta);
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (swipeEnd != null)
            swipeEnd();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick(eventData.position);
    }
}
