// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem and event data.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// Ignores eventSystem, which Unity's event data keeps.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }
}
