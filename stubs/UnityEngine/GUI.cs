// Stand-in for the Unity 4 engine API (UnityEngine): IMGUI (GUI, GUILayout). Nothing is drawn: each OnGUI pass records
// its controls in order (EngineHost.GuiControls), and input the host queued (EngineHost.GuiInput) is applied on the
// next pass as a touch would: a clicked button returns true once, a toggle flips, a slider or grid takes the value,
// a text field the text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        /// <summary>
        /// These layout options carry no size in this stub and nothing is laid out, unlike Unity,
        /// where they fix or bound a control's width or height.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption();

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>
        /// The scroll position comes back unchanged in this stub, so a scroll view never scrolls,
        /// unlike Unity, where dragging or the scrollbars move it.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }

        public static void Label(string text, params GUILayoutOption[] options) => GuiPass.Draw("Label", text, null);

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GuiPass.Draw("Button", text, null);
            return GuiPass.Take("click", text) != null;
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GuiPass.Draw("Toggle", text, value ? "x" : "_");
            return GuiPass.Take("toggle", text) != null ? !value : value;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            int n = GuiPass.Count("Slider") + 1;
            GuiPass.Draw("Slider", value.ToString("0.###", CultureInfo.InvariantCulture), n.ToString(CultureInfo.InvariantCulture));
            var v = GuiPass.Take("slide", n.ToString(CultureInfo.InvariantCulture));
            return v != null ? Mathf.Clamp(float.Parse(v, CultureInfo.InvariantCulture), Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue)) : value;
        }

        /// <summary>
        /// The xCount argument is ignored in this stub, since nothing is laid out, unlike Unity,
        /// which arranges the entries in rows of that many.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            GuiPass.Draw("Grid", string.Join("|", texts), selected >= 0 && selected < texts.Length ? texts[selected] : "");
            foreach (var t in texts)
                if (GuiPass.Take("pick", t) != null) return Array.IndexOf(texts, t);
            return selected;
        }

        public static string TextField(string text, params GUILayoutOption[] options) => TextField(text, -1, options);

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            GuiPass.Draw("Field", text, null);
            var v = GuiPass.Take("type", null);
            if (v == null) return text;
            return maxLength >= 0 && v.Length > maxLength ? v.Substring(0, maxLength) : v;
        }
    }

    // One OnGUI pass: the controls drawn so far and the input queued for it.
    internal static class GuiPass
    {
        internal sealed class Input
        {
            internal string verb, key, value;
        }

        static List<EngineHost.GuiControl> drawing = new List<EngineHost.GuiControl>();
        internal static List<EngineHost.GuiControl> shown = new List<EngineHost.GuiControl>();
        static readonly List<Input> queued = new List<Input>();
        static readonly List<Input> active = new List<Input>();
        static int passes, inputPass = -1, shownPass;

        internal static void Begin()
        {
            drawing = new List<EngineHost.GuiControl>();
            passes++;
            if (queued.Count > 0) inputPass = passes;
            active.AddRange(queued);
            queued.Clear();
        }

        internal static void End()
        {
            shown = drawing;
            shownPass = passes;
            active.Clear();
        }

        internal static void Reset()
        {
            drawing = new List<EngineHost.GuiControl>();
            shown = new List<EngineHost.GuiControl>();
            queued.Clear();
            active.Clear();
            inputPass = -1;
        }

        internal static bool TouchPending => queued.Count > 0 || inputPass == shownPass;

        internal static void Draw(string kind, string text, string value) =>
            drawing.Add(new EngineHost.GuiControl(kind, text ?? "", value));

        internal static int Count(string kind) => drawing.Count(c => c.Kind == kind);

        // The value of the first input for this control (key null: any), removed; null when none.
        internal static string Take(string verb, string key)
        {
            if (!GUI.enabled) return null;
            var i = active.FindIndex(x => x.verb == verb && (key == null || x.key == key));
            if (i < 0) return null;
            var input = active[i];
            active.RemoveAt(i);
            return input.value ?? "";
        }

        // "click LABEL", "toggle LABEL", "slide N VALUE", "pick ENTRY", "type TEXT": null for other lines,
        // "" once queued, else what the line waits for: the pass after the one that took the last touch,
        // and its control drawn by the last pass.
        internal static string Queue(string line)
        {
            int sp = line.IndexOf(' ');
            string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            var input = new Input { verb = verb, key = rest };
            bool shownOk;
            switch (verb)
            {
            case "click": shownOk = shown.Any(c => c.Kind == "Button" && c.Text == rest); break;
            case "toggle": shownOk = shown.Any(c => c.Kind == "Toggle" && c.Text == rest); break;
            case "pick": shownOk = shown.Any(c => c.Kind == "Grid" && c.Text.Split('|').Contains(rest)); break;
            case "type":
                input.key = null;
                input.value = sp < 0 ? "" : line.Substring(sp + 1);
                shownOk = shown.Any(c => c.Kind == "Field");
                break;
            case "slide":
                var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2 || !int.TryParse(parts[0], out int n) || n < 1
                    || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _)) return null;
                input.key = parts[0];
                input.value = parts[1];
                shownOk = shown.Count(c => c.Kind == "Slider") >= n;
                break;
            default: return null;
            }
            if (verb != "type" && rest.Length == 0) return null;
            if (TouchPending) return "the screen has not answered the last touch";
            if (!shownOk) return "the screen shows no " + (verb == "type" ? "text field" : verb == "slide" ? "slider " + rest.Split(' ')[0] : "'" + rest + "'");
            queued.Add(input);
            return "";
        }
    }
}
