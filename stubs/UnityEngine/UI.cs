// Stand-in for Unity's UI (Text, Image, InputField, Button, RectTransform) and UnityEvent: they hold what the scripts
// set and read; the start program presses buttons and types through onClick and InputField.text.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Stub UI: setting InputField.text skips Unity's character limit and content validation, and
    /// ActivateInputField sets isFocused at once, where Unity waits for the next update.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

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
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public bool shouldHideMobileInput;
        string current = "";

        public bool isFocused { get; private set; }

        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? "";
                if (current != v)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        public void Select()
        {
            ActivateInputField();
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }
    }
}
