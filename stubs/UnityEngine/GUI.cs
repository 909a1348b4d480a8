// Stand-in for the engine's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIStyleState, GUIContent): records each control in Engine's frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public Font font;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            normal.textColor = other.normal.textColor;
            hover.background = other.hover.background;
            hover.textColor = other.hover.textColor;
            active.background = other.active.background;
            active.textColor = other.active.textColor;
            fontSize = other.fontSize;
            alignment = other.alignment;
            font = other.font;
        }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public class GUIContent
    {
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static bool enabled = true;

        static Stack<Vector2> m_groups = new Stack<Vector2>();

        /// <summary>
        /// Where this frame's tap is in GUI coordinates, until a button takes it.
        /// </summary>
        internal static Vector2? m_tap;

        /// <summary>
        /// Each OnGUI call starts enabled and outside any group.
        /// </summary>
        internal static void Begin()
        {
            enabled = true;
            m_groups.Clear();
        }

        static Rect Place(Rect position)
        {
            if (m_groups.Count > 0) {
                position.x += m_groups.Peek().x;
                position.y += m_groups.Peek().y;
            }
            return position;
        }

        static string NameOf(Object obj)
        {
            return obj ? obj.name : "-";
        }

        public static void BeginGroup(Rect position)
        {
            position = Place(position);
            m_groups.Push(new Vector2(position.x, position.y));
        }

        public static void EndGroup()
        {
            m_groups.Pop();
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Engine.Show("label", text, Place(position), null);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            // The text argument is dropped in this stub, unlike Unity, which draws it inside the
            // box.
            Engine.Show("box", NameOf(style.normal.background), Place(position), null);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Engine.Show("texture", NameOf(image), Place(position), null);
        }

        /// <summary>
        /// The content is ignored in this stub, unlike Unity, which draws its text or image on the
        /// button.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Button(position, "", style);
        }

        /// <summary>
        /// True in the frame of a tap inside the button while the GUI is enabled.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Rect place = Place(position);
            Engine.Show("button", NameOf(style.normal.background), place, null);
            if (!enabled || m_tap == null) {
                return false;
            }
            Vector2 tap = m_tap.Value;
            if (tap.x < place.x || place.x + place.width < tap.x || tap.y < place.y || place.y + place.height < tap.y) {
                return false;
            }
            m_tap = null;
            return true;
        }
    }
}
