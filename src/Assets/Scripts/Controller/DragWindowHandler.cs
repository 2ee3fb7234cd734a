/*
 * Lets the player drag a window by this handle: the handle's parent follows the mouse, shifted
 * back by the handle's own local position, and stops blocking raycasts while it moves so pointer
 * raycasts pass through it during the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragWindowHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private Vector2 offset;

    private GameObject containerBeingDragged;

    void Awake()
    {
        RectTransform rect = GetComponent<RectTransform>();

        // Captured once in Awake, so later layout changes to the handle do not change the offset.
        offset = new Vector2(rect.localPosition.x, rect.localPosition.y);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        containerBeingDragged = gameObject.transform.parent.gameObject;

        containerBeingDragged.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        containerBeingDragged.transform.position = new Vector2(Input.mousePosition.x - offset.x, Input.mousePosition.y - offset.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        containerBeingDragged.GetComponent<CanvasGroup>().blocksRaycasts = true;

        containerBeingDragged = null;
    }
}
