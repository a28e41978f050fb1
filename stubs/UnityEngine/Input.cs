// Stand-in for Unity's input devices (Input, KeyCode, Touch, TouchPhase) and SystemInfo's device id. Input reads the
// state that the host sets through its setters (not Unity APIs): keys, mouse buttons, mouse position and touches;
// a key's or button's Down/Up holds for the frame after the change. Input.Mouse sends OnMouse* to an object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static Touch[] current = new Touch[0];

        static Input() { PlayerLoop.FrameEnded += FrameEnded; }

        /// <summary>After a frame: Down/Up are over, ended touches are gone and the others stand still.</summary>
        static void FrameEnded()
        {
            pressed.Clear(); released.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            current = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToArray();
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static Vector3 mousePosition { get; private set; }

        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }

        // ---- set by the host (not Unity APIs) ----

        public static void SetKey(KeyCode key, bool down)
        {
            if (down == held.Contains(key)) return;
            if (down) { held.Add(key); pressed.Add(key); } else { held.Remove(key); released.Add(key); }
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down == buttons.Contains(button)) return;
            if (down) { buttons.Add(button); buttonsDown.Add(button); } else { buttons.Remove(button); buttonsUp.Add(button); }
        }

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        public static void SetTouches(Touch[] touches) { current = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        /// <summary>The pointer over an object: action "enter", "exit", "down" or "up" moves the mouse onto the object
        /// (through the main camera), presses or releases button 0, and sends OnMouseEnter/Exit/Down/Up to its components.</summary>
        public static void Mouse(GameObject target, string action)
        {
            string message = action == "enter" ? "OnMouseEnter" : action == "exit" ? "OnMouseExit" : action == "down" ? "OnMouseDown" : action == "up" ? "OnMouseUp" : null;
            if (message == null) throw new ArgumentException("mouse action must be enter, exit, down or up: " + action);
            Camera cam = Camera.main;
            if (cam != null) { Vector3 p = cam.WorldToScreenPoint(target.transform.position); mousePosition = new Vector3(p.x, p.y, 0f); }
            if (action == "down") SetMouseButton(0, true);
            if (action == "up") SetMouseButton(0, false);
            if (!target.activeInHierarchy) return;
            foreach (Component c in target.GetComponents<Component>()) PlayerLoop.Send(c, message);
        }
    }

    public static class SystemInfo
    {
        /// <summary>The device's id: setting UNITY_DEVICE_ID, else an id made once and kept in Application.persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }
    }
}
