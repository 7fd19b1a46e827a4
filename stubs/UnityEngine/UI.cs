// Stand-in for Unity's uGUI (UnityEngine.UI, .Events, .EventSystems) as far as UIButton uses it: events and states, nothing drawn.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { }
        public InputButton button;
    }
}

namespace UnityEngine.Events
{
    public abstract class UnityEvent<T0>
    {
        // its listeners are set in Unity's inspector, of which there is none here
        public void Invoke(T0 arg0) { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Selectable : MonoBehaviour
    {
        protected enum SelectionState { Normal = 0, Pressed = 2 }
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }
    }

    public class Button : Selectable
    {
        public virtual void OnPointerClick(PointerEventData eventData) { OnSubmit(eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { DoStateTransition(SelectionState.Pressed, false); }
    }
}
