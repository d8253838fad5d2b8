// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI.
// Own code written from what src/ calls; Unity itself is not rebuilt.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                a(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed()
        {
            return this == null;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
    }

    /// <summary>A click on its object (its Graphic takes the raycast) invokes onClick when interactable.</summary>
    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public bool interactable { get; set; } = true;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also requires a left-button click on an active component; this stub
            // checks interactable alone.
            if (interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : UIBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>Setting a new value tells the listeners, as dragging the handle does.</summary>
        public float value
        {
            get { return current; }
            set
            {
                // Unity's Slider clamps the value to its minimum and maximum, 0 to 1 by default,
                // before comparing; this stub keeps any float exactly as given.
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
