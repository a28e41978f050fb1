// Stand-in for Unity's event system (UnityEngine.EventSystems): the current EventSystem, whose pointer-over state the
// host sets (pointerOverObject), the pointer event data and the handler interfaces that the game's components implement.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        /// <summary>Stand-in only: the UI object that the host's pointer is over, or null.</summary>
        public GameObject pointerOverObject;

        /// <summary>The last enabled EventSystem that is still enabled.</summary>
        public static EventSystem current
        {
            get
            {
                enabledSystems.RemoveAll(e => e == null);
                return enabledSystems.Count == 0 ? null : enabledSystems[enabledSystems.Count - 1];
            }
        }

        void OnEnable() { enabledSystems.Remove(this); enabledSystems.Add(this); }

        void OnDisable() { enabledSystems.Remove(this); }

        /// <summary>Whether the pointer is over an active UI object (one pointer: the id is not told apart).</summary>
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverObject != null && pointerOverObject.activeInHierarchy; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position, pressPosition, delta;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
