// Stand-in for Unity's UnityEngine.UI.Button, InputField and CanvasScaler (engine not available).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
        }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        /// <summary>
        /// A clone starts with no listeners; Unity keeps listeners set in the editor, but not ones
        /// added by AddListener.
        /// </summary>
        internal override void OnCloned() { base.OnCloned(); onClick = new ButtonClickedEvent(); }
    }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent
        {
            readonly List<Action<string>> listeners = new List<Action<string>>();
            public void AddListener(Action<string> call) { listeners.Add(call); }
            public void Invoke(string text) { foreach (Action<string> call in listeners.ToArray()) call(text); }
        }

        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; private set; } = new SubmitEvent();

        internal override void OnCloned() { base.OnCloned(); onEndEdit = new SubmitEvent(); }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
