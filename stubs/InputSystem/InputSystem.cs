// Stand-in for Unity's Input System: action maps whose actions are bound to keyboard keys, mouse
// buttons and mouse delta. Only enabled maps react. A button sends started and performed on press
// and canceled on release; a value sends started, performed on each change and canceled when it goes
// back to zero; disabling a map cancels what is in progress. InputSystem's Set* members are the
// host's way to change device state; they are not the package's API.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }
    public enum InputActionType { Value, Button, PassThrough }

    public static class InputSystem
    {
        internal static readonly HashSet<string> Pressed = new HashSet<string>();
        internal static Vector2 MouseDelta;
        internal static Vector2 MousePosition;
        internal static readonly List<InputActionMap> Maps = new List<InputActionMap>();

        internal static void Reset()
        {
            Pressed.Clear();
            Maps.Clear();
            MouseDelta = Vector2.zero;
            MousePosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>Stand-in API: presses or releases a control such as "&lt;Keyboard&gt;/w" or "&lt;Mouse&gt;/leftButton".</summary>
        public static void SetButton(string path, bool pressed)
        {
            if (pressed ? Pressed.Add(path) : Pressed.Remove(path)) Changed();
        }

        /// <summary>Stand-in API: the mouse movement of this frame.</summary>
        public static void SetMouseDelta(Vector2 delta)
        {
            MouseDelta = delta;
            Changed();
        }

        private static void Changed()
        {
            foreach (var map in Maps.ToList())
                if (map.enabled)
                    foreach (var a in map.actions) a.Evaluate();
        }
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();
        public string name { get; }
        public bool enabled { get; private set; }
        public InputActionMap(string name)
        {
            this.name = name;
            InputSystem.Maps.Add(this);
        }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var a = new InputAction(name, type);
            if (binding != null) a.AddBinding(binding);
            actions.Add(a);
            return a;
        }

        public void Enable() => enabled = true;

        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            foreach (var a in actions) a.Cancel();
        }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction _action;
            internal object _value;
            public InputActionPhase phase { get; internal set; }
            public InputAction action => _action;
            /// <summary>
            /// Asking for another type returns default here, whereas the Input System throws
            /// InvalidOperationException.
            /// </summary>
            public T ReadValue<T>() where T : struct => _value is T t ? t : default;
        }

        public struct CompositeSyntax
        {
            internal InputAction action;
            internal Composite composite;
            public CompositeSyntax With(string name, string binding)
            {
                composite.parts[name.ToLowerInvariant()] = binding;
                return this;
            }
        }

        internal class Composite
        {
            public readonly Dictionary<string, string> parts = new Dictionary<string, string>();
            public Vector2 Read()
            {
                float P(string p) => parts.TryGetValue(p, out var path) && InputSystem.Pressed.Contains(path) ? 1 : 0;
                return new Vector2(P("right") - P("left"), P("up") - P("down")).normalized;
            }
        }

        private readonly List<string> _bindings = new List<string>();
        private readonly List<Composite> _composites = new List<Composite>();
        private object _value;
        public string name { get; }
        public InputActionType type { get; }
        /// <summary>
        /// Phase starts at Waiting and goes back to Waiting even while the map is disabled; the
        /// Input System reports Disabled for a disabled action.
        /// </summary>
        public InputActionPhase phase { get; private set; } = InputActionPhase.Waiting;
        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value)
        {
            this.name = name;
            this.type = type;
        }

        public InputAction AddBinding(string path)
        {
            _bindings.Add(path);
            return this;
        }

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var c = new Composite();
            _composites.Add(c);
            return new CompositeSyntax { action = this, composite = c };
        }

        private object Read()
        {
            if (type == InputActionType.Button) return _bindings.Any(b => InputSystem.Pressed.Contains(b)) ? 1f : 0f;
            var v = Vector2.zero;
            foreach (var c in _composites) v += c.Read();
            foreach (var b in _bindings)
                if (b == "<Mouse>/delta") v += InputSystem.MouseDelta;
                else if (InputSystem.Pressed.Contains(b)) v += Vector2.up;
            return v;
        }

        private static bool IsZero(object v) => v is float f ? f == 0 : v is Vector2 v2 ? v2 == Vector2.zero : v == null;

        private void Raise(Action<CallbackContext> e, InputActionPhase p, object value)
        {
            phase = p;
            e?.Invoke(new CallbackContext { _action = this, _value = value, phase = p });
        }

        internal void Evaluate()
        {
            var v = Read();
            if (Equals(v, _value ?? (type == InputActionType.Button ? 0f : (object)Vector2.zero))) return;
            _value = v;
            bool active = phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
            if (IsZero(v))
            {
                if (active) Raise(canceled, InputActionPhase.Canceled, v);
                phase = InputActionPhase.Waiting;
                return;
            }
            if (!active) Raise(started, InputActionPhase.Started, v);
            Raise(performed, InputActionPhase.Performed, v);
        }

        internal void Cancel()
        {
            var zero = type == InputActionType.Button ? 0f : (object)Vector2.zero;
            _value = zero;
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed) Raise(canceled, InputActionPhase.Canceled, zero);
            phase = InputActionPhase.Waiting;
        }
    }

    public class Mouse
    {
        /// <summary>
        /// There is always a mouse here; in the Input System, current is null when no mouse is
        /// present.
        /// </summary>
        public static Mouse current { get; } = new Mouse();
        public Vector2Control position { get; } = new Vector2Control(() => InputSystem.MousePosition);
        public Vector2Control delta { get; } = new Vector2Control(() => InputSystem.MouseDelta);
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        private readonly Func<Vector2> _read;
        internal Vector2Control(Func<Vector2> read) { _read = read; }
        public Vector2 ReadValue() => _read();
    }
}
