/*
 * A uGUI Button that also reports which mouse button pressed, released or clicked it, through
 * three serializable UnityEvents. It sets the press and release visual states itself.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/UI Button")]
    public class UIButton : Button, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
    {
        [System.Serializable]
        public class UIButtonEvent : UnityEvent<PointerEventData.InputButton>
        {
        }

        public UIButtonEvent OnButtonClick;
        public UIButtonEvent OnButtonPress;
        public UIButtonEvent OnButtonRelease;

        /// <summary>
        /// Because the interface is implemented explicitly here, the event system calls this method
        /// instead of Selectable's own OnPointerDown. The visual state moves to Pressed with a
        /// non-instant transition.
        /// </summary>
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Pressed, false);
            if (OnButtonPress != null)
            {
                OnButtonPress.Invoke(eventData.button);
            }
        }

        /// <summary>
        /// Moves the visual state back to Normal with a non-instant transition before raising
        /// OnButtonRelease.
        /// </summary>
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            DoStateTransition(SelectionState.Normal, false);
            if (OnButtonRelease != null)
            {
                OnButtonRelease.Invoke(eventData.button);
            }
        }

        /// <summary>
        /// Goes through the base OnSubmit so the inherited onClick listeners still run, as they
        /// would for a keyboard submit. It then raises OnButtonClick with whichever mouse button
        /// was used.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnSubmit(eventData);
            if (OnButtonClick != null)
            {
                OnButtonClick.Invoke(eventData.button);
            }
        }
    }
}
