// Stand-in for UnityEngine.EventSystems (EventSystem, event data, handler interfaces): written from the game's calls, not the engine.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem chosen;
        // The one set last, else the first enabled EventSystem on an active object.
        public static EventSystem current
        {
            get
            {
                if (chosen != null && chosen.enabled && chosen.gameObject.activeInHierarchy) return chosen;
                foreach (var e in Object.StandInAll<EventSystem>()) if (e.enabled && e.gameObject.activeInHierarchy) return e;
                return null;
            }
            set { chosen = value; }
        }
        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the new object, unlike Unity, which also sends deselect and select events to
        /// the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        void Start() { if (currentSelectedGameObject == null) currentSelectedGameObject = firstSelectedGameObject; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
