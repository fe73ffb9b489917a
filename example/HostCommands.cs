// The host's commands: they stand in for the player's fingers (tap, hold, drag, drag2, back, gui) and eyes
// (show), feed the stand-in's Input and run the player's frames. Points are world units "x,y" or an object's
// name (its collider's centre); they become screen pixels through Camera.main.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class HostCommands
{
    /// <summary>
    /// Seconds of play run after each gesture is released or each press is made, so the game can
    /// react before the next command is read.
    /// </summary>
    const float After = 0.1f;

    /// <summary>Runs one command line, echoed as "> line".</summary>
    public static void Execute(string line)
    {
        // A null line becomes empty; blank lines and lines starting with '#' are dropped before
        // they are echoed.
        line = line?.Trim() ?? "";
        if (line.Length == 0 || line.StartsWith("#")) return;
        Player.Out.WriteLine("> " + line);
        // The trimmed line starts with a non-space character, so Split always returns at least the
        // command word.
        List<string> args = Split(line);
        // Command names are matched without regard to case; after the removal, args holds only the
        // arguments.
        string cmd = args[0].ToLowerInvariant();
        args.RemoveAt(0);
        try
        {
            switch (cmd)
            {
                // The arguments are joined back with single spaces, so an object name with spaces
                // works unquoted; hold takes its last argument as seconds, e.g. "hold Big Button
                // 2" presses "Big Button" for 2 s.
                case "tap": Need(args, 1, int.MaxValue); Tap(ScreenPoint(string.Join(" ", args))); break;
                case "hold": Need(args, 2, int.MaxValue); Hold(ScreenPoint(string.Join(" ", args.Take(args.Count - 1))), Seconds(args[args.Count - 1])); break;
                // Without a third argument the drag lasts 0.5 s.
                case "drag": Need(args, 2, 3); Drag(ScreenPoint(args[0]), ScreenPoint(args[1]), args.Count > 2 ? Seconds(args[2]) : 0.5f, 1); break;
                case "drag2": Need(args, 2, 3); Drag(ScreenPoint(args[0]), ScreenPoint(args[1]), args.Count > 2 ? Seconds(args[2]) : 0.5f, 2); break;
                case "back": Need(args, 0, 0); Input.PressKey(KeyCode.Escape); Player.Run(After); break;
                case "gui": if (args.Count == 0) throw new ArgumentException("gui needs a label"); Gui(string.Join(" ", args)); break;
                case "wait": Need(args, 1, 1); Player.Run(Seconds(args[0])); break;
                case "show": Need(args, 0, 0); Show(); break;
                case "quit": Need(args, 0, 0); Application.Quit(); break;
                default: Player.Out.WriteLine("error: unknown command '" + cmd + "'"); break;
            }
        }
        catch (ArgumentException e) { Player.Out.WriteLine("error: " + e.Message); }
    }

    /// <summary>A point in world units: "x,y" or the centre of the named object's collider (else its position).</summary>
    public static Vector3 Point(string p)
    {
        // Anything that is not exactly two invariant-culture floats, such as "1,2,3" or "Door", is
        // looked up as an object name.
        string[] xy = p.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                           && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            return new Vector3(x, y, 0f);
        GameObject go = GameObject.Find(p);
        if (go == null) throw new ArgumentException("no active object named '" + p + "'");
        // The object's own BoxCollider2D is used even if disabled; otherwise the first enabled one
        // found by GetComponentsInChildren. 2D colliders win over 3D ones, and the transform
        // position is the last fallback.
        var box2D = go.GetComponent<BoxCollider2D>() ?? go.GetComponentsInChildren<BoxCollider2D>().FirstOrDefault(c => c.enabled);
        // The offset is in the collider's local space, so TransformPoint gives its world-space
        // centre.
        if (box2D != null) return box2D.transform.TransformPoint(box2D.offset);
        var box = go.GetComponent<BoxCollider>() ?? go.GetComponentsInChildren<BoxCollider>().FirstOrDefault(c => c.enabled);
        if (box != null) return box.transform.TransformPoint(box.center);
        return go.transform.position;
    }

    static Vector2 ScreenPoint(string p)
    {
        // Checked here so a missing camera gives a command error rather than a failure inside the
        // conversion.
        if (Camera.main == null) throw new ArgumentException("no Main Camera");
        return Touches.WorldToScreen(Point(p));
    }

    static void Tap(Vector2 s)
    {
        Input.TouchBegin(0, s);
        // One frame with the finger down, so the touch is seen as begun before it ends.
        Player.Step();
        Input.TouchEnd(0);
        Player.Run(After);
    }

    static void Hold(Vector2 s, float seconds)
    {
        Input.TouchBegin(0, s);
        Player.Run(seconds);
        Input.TouchEnd(0);
        Player.Run(After);
    }

    // One step a frame from start to end; the second finger keeps 40 px to the right of the first.
    static void Drag(Vector2 from, Vector2 to, float seconds, int fingers)
    {
        var apart = new Vector2(40f, 0f);
        // One step per fixed frame, at least one: 0.5 s at a fixedDeltaTime of 0.02 gives 25
        // steps, and 0 s gives a single jump to the end.
        int steps = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));
        for (int f = 0; f < fingers; f++) Input.TouchBegin(f, from + apart * f);
        Player.Step();
        // A quit requested during a frame stops the moves early, but the fingers are still
        // released below.
        for (int i = 1; i <= steps && !Player.QuitRequested; i++)
        {
            // At i == steps the fraction is 1, so the last move lands exactly on the end point.
            Vector2 p = from + (to - from) * ((float)i / steps);
            for (int f = 0; f < fingers; f++) Input.TouchMove(f, p + apart * f);
            Player.Step();
        }
        for (int f = 0; f < fingers; f++) Input.TouchEnd(f);
        Player.Run(After);
    }

    // As in Unity, a press lands only on a button drawn in the last frame.
    static void Gui(string label)
    {
        // The error lists the labels that are drawn, to help correct a mistyped label.
        if (!GUI.Labels.Contains(label)) throw new ArgumentException("no GUI button '" + label + "' is drawn (drawn: " + string.Join(", ", GUI.Labels) + ")");
        GUI.Press(label);
        Player.Run(After);
    }

    static void Show()
    {
        // Only active root objects are listed, and any whose name starts with '~' are left out.
        foreach (GameObject root in Player.Objects().Where(g => g.transform.parent == null && g.activeInHierarchy && !g.name.StartsWith("~")))
            Show(root, 0);
    }

    static void Show(GameObject go, int depth)
    {
        // Each line is indented two spaces per depth, then has the optional [sprite], "text" and
        // <state>, then @x,y.
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.enabled && sprite.sprite != null) sb.Append("  [").Append(sprite.sprite.name).Append(']');
        var text = go.GetComponent<TextMesh>();
        var textRenderer = go.GetComponent<MeshRenderer>();
        // Text is shown unless the object has a MeshRenderer and that renderer is disabled.
        if (text != null && (textRenderer == null || textRenderer.enabled)) sb.Append("  \"").Append(text.text).Append('"');
        var animator = go.GetComponent<Animator>();
        if (animator != null && animator.currentStateName != null) sb.Append("  <").Append(animator.currentStateName).Append('>');
        Vector3 p = go.transform.position;
        // The position is rounded to whole world units and written in the invariant culture.
        sb.Append("  @").Append(Mathf.RoundToInt(p.x).ToString(CultureInfo.InvariantCulture)).Append(',').Append(Mathf.RoundToInt(p.y).ToString(CultureInfo.InvariantCulture));
        Player.Out.WriteLine(sb.ToString());
        // Children are listed only if they are active themselves.
        foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1);
    }

    static List<string> Split(string line)
    {
        var parts = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            // Quotes toggle quoting and are dropped. They still mark a token, so "" gives an empty
            // argument, and spaces inside them are kept: gui "Play again" gives gui and Play
            // again.
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted) { if (any) parts.Add(cur.ToString()); cur.Clear(); any = false; }
            else { cur.Append(c); any = true; }
        }
        if (any) parts.Add(cur.ToString());
        return parts;
    }

    static void Need(List<string> args, int min, int max)
    {
        // For example, with min 2 and max 3 and one argument the message is "expected 2 to 3
        // argument(s), got 1".
        if (args.Count < min || args.Count > max) throw new ArgumentException("expected " + (min == max ? min.ToString() : max == int.MaxValue ? "at least " + min : min + " to " + max) + " argument(s), got " + args.Count);
    }

    static float Seconds(string s)
    {
        // Negative values and anything that does not parse as an invariant-culture float are
        // rejected.
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || v < 0) throw new ArgumentException("not a number of seconds: " + s);
        return v;
    }
}
