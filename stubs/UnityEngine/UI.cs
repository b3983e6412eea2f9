// Stand-in for Unity's UI (Text, Image, Button), its events and the EventSystems pointer handlers. Nothing is drawn.
using System;
using System.Collections.Generic;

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
}
