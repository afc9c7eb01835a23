// Stand-in for the game engine's UI and event system (not the engine itself): texts, images, buttons,
// fields and the pointer handlers the host's clicks reach. It draws nothing; the host prints the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>Set by the host while the pointer is over a UI element.</summary>
        public static bool PointerOverUI;

        public int pixelDragThreshold = 10;

        void OnEnable() { current = this; }

        void OnDestroy()
        {
            if (current == this)
                current = null;
        }

        public bool IsPointerOverGameObject() { return PointerOverUI; }

        /// <summary>
        /// The pointer id is ignored, and the one host flag answers for every pointer. Unity checks
        /// the pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return PointerOverUI; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }
}
