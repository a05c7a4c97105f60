// Stand-in for Unity: the UI components (UnityEngine.UI, TextMeshPro) and the calls that a scene wires to them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    // The calls a scene wires to an event; Instantiate points them at the copies, as Unity's persistent calls.
    [Serializable]
    public class UnityEvent
    {
        public List<Object> targets = new();
        public List<MethodInfo> methods = new();

        public void AddListener(Action call)
        {
            // A delegate whose target is not a UnityEngine.Object, such as a capturing lambda,
            // throws InvalidCastException here, unlike Unity, which accepts any delegate.
            targets.Add((Object)call.Target);
            methods.Add(call.Method);
        }

        public void Invoke()
        {
            for (int i = 0; i < targets.Count; i++) Player.Call(targets[i], methods[i], null);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : Behaviour
    {
        public UnityEvent pointerDown = new(), pointerUp = new();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        internal override string Describe() => texture ? $"texture {texture.width}x{texture.height}" : "no texture";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        internal override string Describe() => "color " + color;
    }

    public class Text : Behaviour
    {
        public string text;
        internal override string Describe() => $"\"{text}\"";
    }

    public class Slider : Behaviour
    {
        public float value;
        internal override string Describe() => "value " + value;
    }

    public class ScrollRect : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text;
        public Color color = Color.white;
        internal override string Describe() => $"\"{text}\" {color}";
    }

    public class TMP_InputField : Behaviour
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        internal override string Describe() => $"input \"{value}\"";
    }

    public class TMP_Dropdown : Behaviour
    {
        /// <summary>
        /// Setting this plain field fires no onValueChanged, unlike TMP, whose value setter invokes
        /// the event when the value changes.
        /// </summary>
        public int value;
        public UnityEvent onValueChanged = new();
        internal override string Describe() => "option " + value;
    }
}
