// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces and their event data.
// Host.Pointer sends the events, as Unity's EventSystem does.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Built with no arguments and holding only position and pressEventCamera, unlike Unity's,
    /// whose constructor takes an EventSystem.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
