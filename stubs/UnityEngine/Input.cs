// A stand-in for the Unity engine's Input: touches and keys fed by the host, read by the scripts frame by frame;
// the first touch also reads as the mouse (Fire1, mousePosition), as on a phone; OnMouseDown for a touch's begin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        enum Kind { Begin, Move, End, Key }
        struct Feed { public Kind kind; public int finger; public Vector2 pos; public KeyCode key; }

        static readonly List<Feed> pending = new List<Feed>();
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Vector3 lastMouse;

        #region [ Host feed ]
        /// <summary>A finger touches the screen at a pixel position (from the next frame on).</summary>
        public static void TouchBegin(int finger, Vector2 screenPos) { pending.Add(new Feed { kind = Kind.Begin, finger = finger, pos = screenPos }); }
        /// <summary>A held finger moves to a pixel position (from the next frame on).</summary>
        public static void TouchMove(int finger, Vector2 screenPos) { pending.Add(new Feed { kind = Kind.Move, finger = finger, pos = screenPos }); }
        /// <summary>A finger leaves the screen: its touch reads Ended for one frame, then is gone.</summary>
        public static void TouchEnd(int finger) { pending.Add(new Feed { kind = Kind.End, finger = finger }); }
        /// <summary>A key (e.g. the back key, Escape) is pressed: it reads down for the next frame.</summary>
        public static void PressKey(KeyCode key) { pending.Add(new Feed { kind = Kind.Key, key = key }); }
        #endregion

        #region [ Player loop ]
        internal static void Reset() { pending.Clear(); touches.Clear(); keysDown.Clear(); lastMouse = Vector3.zero; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < touches.Count; i++) { Touch t = touches[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touches[i] = t; }
            var later = new List<Feed>();
            var waiting = new HashSet<int>();
            var begun = new HashSet<int>();
            foreach (Feed f in pending)
            {
                if (f.kind == Kind.Key) { keysDown.Add(f.key); continue; }
                int i = touches.FindIndex(t => t.fingerId == f.finger);
                // Each phase is seen for at least a frame: a begin on a finger still down, or an end in
                // the frame the touch began, waits for the next frame with everything after it.
                if (waiting.Contains(f.finger) || (f.kind == Kind.Begin && i >= 0) || (f.kind == Kind.End && begun.Contains(f.finger)))
                {
                    waiting.Add(f.finger); later.Add(f); continue;
                }
                if (f.kind == Kind.Begin)
                {
                    touches.Add(new Touch { fingerId = f.finger, position = f.pos, phase = TouchPhase.Began });
                    begun.Add(f.finger);
                    continue;
                }
                if (i < 0) continue; // a move or end for a finger that is not down
                Touch t = touches[i];
                if (f.kind == Kind.Move)
                {
                    t.deltaPosition += f.pos - t.position;
                    t.position = f.pos;
                    if (t.phase == TouchPhase.Stationary) t.phase = TouchPhase.Moved;
                }
                else t.phase = TouchPhase.Ended;
                touches[i] = t;
            }
            pending.Clear();
            pending.AddRange(later);
            if (touches.Count > 0) lastMouse = touches[0].position;
        }

        // An ended touch and a pressed key are seen for one frame only.
        internal static void EndFrame()
        {
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            keysDown.Clear();
        }

        internal static void SendMouseDown()
        {
            // As Unity does for a click: the first touch that began this frame, through the main camera, past the
            // "Ignore Raycast" layer; the nearest 3D box and the top-most 2D box each get OnMouseDown.
            int first = touches.FindIndex(t => t.phase == TouchPhase.Began);
            Camera cam = Camera.main;
            if (first < 0 || cam == null) return;
            Vector3 screen = touches[first].position;
            int mask = ~(1 << 2);
            var targets = new List<GameObject>();
            if (Physics.Raycast(cam.ScreenPointToRay(screen), out RaycastHit hit, float.PositiveInfinity, mask)) targets.Add(hit.collider.gameObject);
            GameObject top2D = Physics2D.TopMost(Physics2D.RaycastAll(cam.ScreenToWorldPoint(screen), Vector2.zero, float.PositiveInfinity, mask));
            if (top2D != null && !targets.Contains(top2D)) targets.Add(top2D);
            foreach (GameObject go in targets) if (go != null) Player.SendMessage(go, "OnMouseDown");
        }
        #endregion

        #region [ Script calls ]
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Count) throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }

        public static Vector3 mousePosition { get { return lastMouse; } }

        static bool IsFire(string buttonName)
        {
            if (buttonName == "Fire1") return true;
            throw new ArgumentException("Input Button " + buttonName + " is not setup.");
        }
        public static bool GetButton(string buttonName) { return IsFire(buttonName) && touches.Count > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled; }
        public static bool GetButtonDown(string buttonName) { return IsFire(buttonName) && touches.Count > 0 && touches[0].phase == TouchPhase.Began; }
        public static bool GetButtonUp(string buttonName) { return IsFire(buttonName) && touches.Count > 0 && touches[0].phase == TouchPhase.Ended; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        #endregion
    }

    /// <summary>Host-side helpers for feeding touches.</summary>
    public static class Touches
    {
        /// <summary>The pixel position of a world point through Camera.main.</summary>
        public static Vector2 WorldToScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    }
}
