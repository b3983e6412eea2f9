// Stand-in for Unity's UI (Text, Image, Button), its events and the EventSystems pointer handlers. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> _listeners = new List<Action>();
        public void AddListener(Action aCall) { _listeners.Add(aCall); }
        public void RemoveAllListeners() { _listeners.Clear(); }
        public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> _listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> aCall) { _listeners.Add(aCall); }
        public void Invoke(T0 aArg) { foreach (var l in _listeners.ToArray()) l(aArg); }
    }

    public class UnityEvent<T0, T1>
    {
        readonly List<Action<T0, T1>> _listeners = new List<Action<T0, T1>>();
        public void AddListener(Action<T0, T1> aCall) { _listeners.Add(aCall); }
        public void Invoke(T0 aArg0, T1 aArg1) { foreach (var l in _listeners.ToArray()) l(aArg0, aArg1); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData aEventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData aEventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData aEventData); }

    /// <summary>
    /// The EventSystem with its input module: the pointer handler within 70 pixels of the mouse gets the press, the
    /// pointer leaving it its exit, and the one pressed gets the release wherever it comes. Made first in a scene, it
    /// runs before the scripts that read the mouse.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        MonoBehaviour _over, _pressed;
        Vector3 _mouse;

        void Update()
        {
            if (Input.mousePosition == _mouse && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
            _mouse = Input.mousePosition;
            var data = new PointerEventData { position = Input.mousePosition };
            var over = FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b is IPointerDownHandler && IsOver(b.transform));
            if (_over != null && _over != over) (_over as IPointerExitHandler)?.OnPointerExit(data);
            _over = over;
            if (Input.GetMouseButtonDown(0))
            {
                _pressed = over;
                (over as IPointerDownHandler)?.OnPointerDown(data);
            }
            if (Input.GetMouseButtonUp(0) && _pressed != null)
            {
                (_pressed as IPointerUpHandler)?.OnPointerUp(data);
                _pressed = null;
            }
        }

        static bool IsOver(Transform aTransform)
        {
            var d = aTransform.position - Input.mousePosition;
            return Mathf.Abs(d.x) < 70 && Mathf.Abs(d.y) < 70;
        }
    }
}
