// Stand-in of the Unity engine: the immediate-mode GUI, recorded. Each draw goes to the host's
// screen list (Engine.ScreenList); a click from the host makes the control under it answer.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        // A string names a style of the skin.
        public static implicit operator GUIStyle(string pName)
        {
            // The style is newly made and holds only the name, keeping the default alignment, font
            // and colour. Unity instead looks the name up in the current skin and uses that
            // style's settings.
            GUIStyle style = new GUIStyle();
            style.name = pName;
            return style;
        }
    }

    public sealed class GUISkin : Object
    {
    }

    public sealed class GUILayoutOption
    {
        internal float m_width;
    }

    // One draw of a frame, as the host sees it.
    public class GUIRecord
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Style;
        public Color Color;
        public Color TextColor;
        public bool Enabled;

        public override string ToString()
        {
            string line = Kind + " (" + num(Rect.x) + ", " + num(Rect.y) + ", " + num(Rect.width) + ", " + num(Rect.height) + ")";
            if (!string.IsNullOrEmpty(Text))
            {
                line += " \"" + Text.Replace("\n", "\\n") + "\"";
            }
            if (!string.IsNullOrEmpty(Style))
            {
                line += " [" + Style + "]";
            }
            if (Color != Color.white)
            {
                line += " " + Color;
            }
            if (!Enabled)
            {
                line += " disabled";
            }
            return line;
        }

        private static string num(float pValue)
        {
            return Math.Round(pValue, 1).ToString(CultureInfo.InvariantCulture);
        }
    }

    public class GUI
    {
        public static GUISkin skin;
        public static Color color = Color.white;
        public static bool enabled = true;

        // Scroll views move what is inside them and clip clicks to their area.
        private static Vector2 s_offset;
        private static Rect? s_clip;
        private static Stack<KeyValuePair<Vector2, Rect?>> s_scrollStack = new Stack<KeyValuePair<Vector2, Rect?>>();

        // Each OnGUI call starts with the default state.
        internal static void beginCall()
        {
            color = Color.white;
            enabled = true;
            s_offset = Vector2.zero;
            s_clip = null;
            s_scrollStack.Clear();
            GUILayout.s_nextY = 0f;
        }

        internal static Rect toScreen(Rect pRect)
        {
            return new Rect(pRect.x + s_offset.x, pRect.y + s_offset.y, pRect.width, pRect.height);
        }

        internal static GUIRecord record(string pKind, Rect pScreenRect, string pText, GUIStyle pStyle)
        {
            GUIRecord r = new GUIRecord();
            r.Kind = pKind;
            r.Rect = pScreenRect;
            r.Text = pText;
            r.Style = pStyle == null ? null : pStyle.name;
            r.Color = color;
            r.TextColor = pStyle == null ? Color.black : pStyle.normal.textColor;
            r.Enabled = enabled;
            Engine.ScreenList.Add(r);
            return r;
        }

        private static bool contains(Rect pRect, Vector2 pPoint)
        {
            return pPoint.x >= pRect.xMin && pPoint.x < pRect.xMax && pPoint.y >= pRect.yMin && pPoint.y < pRect.yMax;
        }

        // True once for the first enabled control under this frame's click.
        private static bool takeClick(Rect pScreenRect)
        {
            if (!Input.s_click || !enabled || !contains(pScreenRect, Input.s_mouse))
            {
                return false;
            }
            if (s_clip.HasValue && !contains(s_clip.Value, Input.s_mouse))
            {
                return false;
            }
            Input.s_click = false;
            return true;
        }

        public static void Label(Rect pPosition, string pText)
        {
            Label(pPosition, pText, (GUIStyle)null);
        }

        public static void Label(Rect pPosition, string pText, GUIStyle pStyle)
        {
            record("Label", toScreen(pPosition), pText, pStyle);
        }

        public static void Box(Rect pPosition, string pText)
        {
            record("Box", toScreen(pPosition), pText, null);
        }

        public static bool Button(Rect pPosition, string pText)
        {
            Rect screenRect = toScreen(pPosition);
            bool clicked = takeClick(screenRect);
            record("Button", screenRect, pText, null);
            return clicked;
        }

        public static bool Toggle(Rect pPosition, bool pValue, string pText)
        {
            Rect screenRect = toScreen(pPosition);
            if (takeClick(screenRect))
            {
                pValue = !pValue;
            }
            record("Toggle", screenRect, (pValue ? "[x] " : "[ ] ") + pText, null);
            return pValue;
        }

        // A click sets the value where it lands along the slider.
        public static float HorizontalSlider(Rect pPosition, float pValue, float pLeftValue, float pRightValue)
        {
            Rect screenRect = toScreen(pPosition);
            if (takeClick(screenRect))
            {
                float t = (Input.s_mouse.x - screenRect.x) / screenRect.width;
                pValue = Mathf.Clamp(pLeftValue + t * (pRightValue - pLeftValue), Mathf.Min(pLeftValue, pRightValue), Mathf.Max(pLeftValue, pRightValue));
            }
            record("Slider", screenRect, pValue.ToString("0.00", CultureInfo.InvariantCulture), null);
            return pValue;
        }

        public static void DrawTexture(Rect pPosition, Texture pImage)
        {
            DrawTexture(pPosition, pImage, ScaleMode.StretchToFill, true);
        }

        public static void DrawTexture(Rect pPosition, Texture pImage, ScaleMode pScaleMode)
        {
            DrawTexture(pPosition, pImage, pScaleMode, true);
        }

        public static void DrawTexture(Rect pPosition, Texture pImage, ScaleMode pScaleMode, bool pAlphaBlend)
        {
            if (pImage == null)
            {
                throw new ArgumentNullException("texture");
            }
            record("Texture", toScreen(pPosition), pImage.name, null);
        }

        // The host's mouse wheel over the view scrolls it, within the content.
        public static Vector2 BeginScrollView(Rect pPosition, Vector2 pScrollPosition, Rect pViewRect)
        {
            Rect screenRect = toScreen(pPosition);
            if (Input.s_wheel != 0f && contains(screenRect, Input.s_mouse))
            {
                float maxY = Mathf.Max(0f, pViewRect.height - pPosition.height);
                pScrollPosition.y = Mathf.Clamp(pScrollPosition.y + Input.s_wheel, 0f, maxY);
                Input.s_wheel = 0f;
            }
            s_scrollStack.Push(new KeyValuePair<Vector2, Rect?>(s_offset, s_clip));
            s_offset = new Vector2(screenRect.x - pScrollPosition.x, screenRect.y - pScrollPosition.y);
            s_clip = screenRect;
            return pScrollPosition;
        }

        public static void EndScrollView()
        {
            KeyValuePair<Vector2, Rect?> outer = s_scrollStack.Pop();
            s_offset = outer.Key;
            s_clip = outer.Value;
        }
    }

    // Labels stacked down the screen, a line of 20 points each.
    public class GUILayout
    {
        private const float LINE_HEIGHT = 20f;

        internal static float s_nextY;

        public static void Label(string pText, params GUILayoutOption[] pOptions)
        {
            Label(pText, (GUIStyle)null, pOptions);
        }

        public static void Label(string pText, GUIStyle pStyle, params GUILayoutOption[] pOptions)
        {
            float width = Screen.width;
            foreach (GUILayoutOption option in pOptions)
            {
                width = option.m_width;
            }
            // Each text line takes 20 points, whatever the style or font size, and the text is
            // never wrapped into more lines. Unity measures the text with the style.
            float height = LINE_HEIGHT * pText.Split('\n').Length;
            GUI.record("Label", GUI.toScreen(new Rect(0f, s_nextY, width, height)), pText, pStyle);
            s_nextY += height;
        }

        public static GUILayoutOption Width(float pWidth)
        {
            GUILayoutOption option = new GUILayoutOption();
            option.m_width = pWidth;
            return option;
        }
    }

    // Editor gizmos, recorded like the GUI.
    public sealed class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawSphere(Vector3 pCenter, float pRadius)
        {
            Color guiColor = GUI.color;
            GUI.color = color;
            GUI.record("GizmoSphere", new Rect(), pCenter + " r=" + pRadius.ToString(CultureInfo.InvariantCulture), null);
            GUI.color = guiColor;
        }

        public static void DrawRay(Vector3 pFrom, Vector3 pDirection)
        {
            Color guiColor = GUI.color;
            GUI.color = color;
            GUI.record("GizmoRay", new Rect(), pFrom + " " + pDirection, null);
            GUI.color = guiColor;
        }
    }
}
