/*
 * Hands every drag, pointer-down and pointer-up event it receives straight to a BoardDragHandler,
 * so a second UI element can feed the same board input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BoardDragForwarder : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private BoardDragHandler boardDragHandler;

    public void OnDrag(PointerEventData eventData)
    {
        boardDragHandler.OnDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        boardDragHandler.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        boardDragHandler.OnPointerUp(eventData);
    }
}
