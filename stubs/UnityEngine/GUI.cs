// Stand-in for the Unity engine: immediate GUI that draws nothing. Each call that shows a text, or a
// texture by its name, adds a line to GUI.drawn; the host clicks and slides by text.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>The lines of the latest OnGUI pass.</summary>
        public static List<string> drawn = new List<string>();
        static List<string> drawing = new List<string>();
        static string click, slideLabel, lastLabel;
        static float slideValue;

        /// <summary>During the next frame, the next Button or Toggle whose text starts with this is clicked.</summary>
        public static void Click(string text) { click = text.Trim(); }

        /// <summary>During the next frame, the next HorizontalSlider after a Label with this text returns value.</summary>
        public static void Slide(string label, float value)
        {
            slideLabel = label;
            slideValue = value;
        }

        internal static void Begin() { drawing = new List<string>(); }

        internal static void End()
        {
            drawn = drawing;
            click = slideLabel = lastLabel = null;
        }

        internal static void Show(string line) { drawing.Add(line); }

        internal static bool Clicked(string line, string text)
        {
            Show(line);
            if (click == null || !text.Trim().StartsWith(click)) return false;
            click = null;
            return true;
        }

        internal static void ShowLabel(string text)
        {
            lastLabel = text;
            Show(text);
        }

        internal static float Slider(float value, float left, float right)
        {
            if (slideLabel != null && slideLabel == lastLabel)
            {
                value = Mathf.Clamp(slideValue, left, right);
                slideLabel = null;
            }
            Show("<" + value + ">");
            return value;
        }

        public static void Box(Rect position, string text) { Show(text); }
        public static void Label(Rect position, Texture image) { if (image) Show(image.name); }
        public static bool Button(Rect position, string text) { return Clicked("[" + text + "]", text); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical(string style) { }
        public static void EndVertical() { }
        public static void Space(float pixels) { }

        public static void Box(string text) { GUI.Show(text); }
        public static void Label(string text) { GUI.ShowLabel(text); }
        public static bool Button(string text) { return GUI.Clicked("[" + text + "]", text); }
        public static bool Toggle(bool value, string text) { return GUI.Clicked((value ? "[x] " : "[ ] ") + text, text) ? !value : value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue) { return GUI.Slider(value, leftValue, rightValue); }
    }
}
