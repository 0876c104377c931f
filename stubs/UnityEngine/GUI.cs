// Part of a stand-in for the Unity engine: immediate-mode GUI. Labels, buttons and textures are
// laid out simply and recorded for the outside to read; a pending click makes the matching
// GUILayout.Button return true in a pass of its own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseUp = 1,
        Repaint = 7
    }

    public class Event
    {
        public EventType type { get; internal set; }

        public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
        LowerRight = 8
    }

    public enum ScaleMode
    {
        StretchToFill,
        ScaleToFit = 2
    }

    public class GUIContent
    {
        public string text;
        public string tooltip = "";

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public RectOffset padding = new RectOffset();
        public RectOffset margin = new RectOffset();
        public TextAnchor alignment;
        public float fixedWidth;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            fontSize = other.fontSize;
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            alignment = other.alignment;
            fixedWidth = other.fixedWidth;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
            active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
        }

        /// <summary>
        /// Roughly the text's length times the font size (12 when unset), plus the padding.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            var size = fontSize == 0 ? 12 : fontSize;
            var width = fixedWidth > 0 ? fixedWidth : (content.text ?? "").Length * size + padding.left + padding.right;
            return new Vector2(width, size + padding.top + padding.bottom);
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle { padding = new RectOffset(6, 6, 3, 3), margin = new RectOffset(4, 4, 4, 4) };
        public GUIStyle label = new GUIStyle { padding = new RectOffset(2, 2, 2, 2), margin = new RectOffset(4, 4, 4, 4) };
    }

    public static class GUI
    {
        public static GUISkin skin { get; internal set; } = new GUISkin();

        /// <summary>
        /// The tooltip of the button under the mouse, once that button is drawn in this pass.
        /// </summary>
        public static string tooltip { get; set; } = "";

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill, true);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            if (image == null)
                throw new ArgumentException("null texture passed to GUI.DrawTexture");
            Engine.Record(new Engine.Drawing { kind = "texture", texture = image, rect = position });
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Engine.Record(new Engine.Drawing { kind = "label", text = text, rect = position });
        }
    }

    /// <summary>
    /// Areas stack their contents: vertical groups downwards, horizontal ones to the right.
    /// </summary>
    public static class GUILayout
    {
        class Group
        {
            public float x;
            public float y;
            public bool horizontal;
            public float length;
            public float breadth;
        }

        static readonly Stack<Group> groups = new Stack<Group>();

        internal static void Reset()
        {
            groups.Clear();
        }

        static Rect Place(float width, float height)
        {
            if (groups.Count == 0)
                groups.Push(new Group());
            var group = groups.Peek();
            var rect = group.horizontal
                ? new Rect(group.x + group.length, group.y, width, height)
                : new Rect(group.x, group.y + group.length, width, height);
            group.length += group.horizontal ? width : height;
            group.breadth = Math.Max(group.breadth, group.horizontal ? height : width);
            return rect;
        }

        static Rect Place(GUIStyle style, GUIContent content)
        {
            var size = style.CalcSize(content);
            var rect = Place(size.x + style.margin.left + style.margin.right, size.y + style.margin.top + style.margin.bottom);
            return new Rect(rect.x + style.margin.left, rect.y + style.margin.top, size.x, size.y);
        }

        public static void BeginArea(Rect screenRect)
        {
            groups.Push(new Group { x = screenRect.x, y = screenRect.y });
        }

        public static void EndArea()
        {
            groups.Pop();
        }

        static void BeginGroup(bool horizontal)
        {
            var start = Place(0, 0);
            groups.Push(new Group { x = start.x, y = start.y, horizontal = horizontal });
        }

        static void EndGroup()
        {
            var group = groups.Pop();
            Place(group.horizontal ? group.length : group.breadth, group.horizontal ? group.breadth : group.length);
        }

        public static void BeginVertical() { BeginGroup(false); }
        public static void EndVertical() { EndGroup(); }
        public static void BeginHorizontal() { BeginGroup(true); }
        public static void EndHorizontal() { EndGroup(); }

        public static void Space(float pixels)
        {
            Place(pixels, pixels);
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(string text, GUIStyle style)
        {
            var rect = Place(style, new GUIContent(text));
            Engine.Record(new Engine.Drawing { kind = "label", text = text, rect = rect });
        }

        /// <summary>
        /// True in the click pass for the first button whose text or tooltip is the clicked name.
        /// </summary>
        public static bool Button(GUIContent content, GUIStyle style)
        {
            var rect = Place(style, content);
            if (Engine.NameMatches(Engine.hover, content))
                GUI.tooltip = content.tooltip;
            Engine.Record(new Engine.Drawing { kind = "button", text = content.text, tooltip = content.tooltip, rect = rect });
            if (Event.current.type == EventType.MouseUp && Engine.NameMatches(Engine.click, content))
            {
                Engine.click = null;
                return true;
            }
            return false;
        }
    }
}
