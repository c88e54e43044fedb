// Stand-in for Unity's UI (UnityEngine.UI): buttons, texts and images as plain components. Nothing is
// drawn; a click is onClick.Invoke().
using System;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public class ButtonClickedEvent
        {
            private Action _calls;
            public void AddListener(Action call) => _calls += call;
            public void Invoke() => _calls?.Invoke();
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }
}
