// Stand-in for UnityEngine.UI (engine, UI, plain): graphics keep their colour, sprite and text;
// Button.onClick is a working event; layout and scaling keep their settings and move nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI element drawn with a colour.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>Shows a sprite; keeps it.</summary>
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Shows a string; its preferred size follows a fixed metric (glyphs half the font size wide, lines one font size high).</summary>
    public class Text : Graphic
    {
        private const float GlyphWidth = 0.5f;
        private string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;

        /// <summary>The width of the longest line.</summary>
        public float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (string line in m_text.Split('\n'))
                {
                    width = Mathf.Max(width, LineWidth(line));
                }
                return width;
            }
        }

        /// <summary>The height of all lines, wrapped at the rect's width.</summary>
        public float preferredHeight
        {
            get
            {
                float wrapWidth = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (string line in m_text.Split('\n'))
                {
                    lines += wrapWidth > 0f ? Math.Max(1, Mathf.CeilToInt(LineWidth(line) / wrapWidth)) : 1;
                }
                return lines * fontSize;
            }
        }

        private float LineWidth(string line)
        {
            return line.Length * fontSize * GlyphWidth;
        }
    }

    /// <summary>A coloured outline effect; keeps its colour.</summary>
    public class Outline : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    /// <summary>A UI element that can be used when interactable.</summary>
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>A button; a pointer click invokes onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>The event a click raises.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
            {
                m_onClick.Invoke();
            }
        }
    }

    /// <summary>Lays children out in a row; here it keeps its place and moves nothing.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
    }

    /// <summary>Rebuilds layouts; layouts do not move anything here, so it does nothing.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    /// <summary>Keeps the reference resolution and the width-or-height blend a canvas scales by.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
    }
}
