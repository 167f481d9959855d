// Stand-in for Unity's UI (UnityEngine.UI) and its layout helper TextGenerator, which wraps words
// into lines by a fixed glyph width taken from the font size, and gives four vertices a character.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public float lineSpacing;
        public Vector2 generationExtents;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool richText;
        public TextAnchor textAnchor;
        public float scaleFactor;
    }

    public struct UILineInfo { public int startCharIdx; public int height; public float topY; }
    public struct UIVertex { public Vector3 position; public Color32 color; }

    public class TextGenerator
    {
        readonly List<UILineInfo> lineList = new List<UILineInfo>();
        readonly List<UIVertex> vertList = new List<UIVertex>();

        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        /// <summary>Width of one glyph: half the font size.</summary>
        public static float GlyphWidth(int fontSize) { return fontSize * 0.5f; }

        public IList<UILineInfo> lines { get { return lineList; } }
        public IList<UIVertex> verts { get { return vertList; } }
        public int lineCount { get { return lineList.Count; } }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            lineList.Clear();
            vertList.Clear();
            float glyph = GlyphWidth(settings.fontSize), lineHeight = settings.fontSize * 1.2f;
            int perLine = settings.horizontalOverflow == HorizontalWrapMode.Wrap
                ? System.Math.Max(1, (int)(settings.generationExtents.x / glyph)) : int.MaxValue;
            float left = -settings.generationExtents.x / 2, top = settings.generationExtents.y / 2;

            int start = 0;
            lineList.Add(new UILineInfo { startCharIdx = 0, height = (int)lineHeight, topY = top });
            int col = 0, line = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\n') { AddVerts(left, top, glyph, lineHeight, col, line); NewLine(i + 1, ref start, ref col, ref line, top, lineHeight); continue; }
                if (col >= perLine && str[i] != ' ')
                {
                    int lastSpace = str.LastIndexOf(' ', i - 1, i - start);
                    int breakAt = lastSpace >= start ? lastSpace + 1 : i;
                    NewLine(breakAt, ref start, ref col, ref line, top, lineHeight);
                    vertList.RemoveRange(breakAt * 4, vertList.Count - breakAt * 4);
                    for (int k = breakAt; k < i; k++) { AddVerts(left, top, glyph, lineHeight, col, line); col++; }
                }
                AddVerts(left, top, glyph, lineHeight, col, line);
                col++;
            }
            return true;
        }

        void NewLine(int at, ref int start, ref int col, ref int line, float top, float lineHeight)
        {
            start = at; col = 0; line++;
            lineList.Add(new UILineInfo { startCharIdx = at, height = (int)lineHeight, topY = top - line * lineHeight });
        }

        void AddVerts(float left, float top, float glyph, float lineHeight, int col, int line)
        {
            float x0 = left + col * glyph, x1 = x0 + glyph, y0 = top - line * lineHeight, y1 = y0 - lineHeight;
            vertList.Add(new UIVertex { position = new Vector3(x0, y0) });
            vertList.Add(new UIVertex { position = new Vector3(x1, y0) });
            vertList.Add(new UIVertex { position = new Vector3(x1, y1) });
            vertList.Add(new UIVertex { position = new Vector3(x0, y1) });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public float lineSpacing = 1f;
        public bool supportRichText = true;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font, fontSize = fontSize, lineSpacing = lineSpacing, generationExtents = extents,
                horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow,
                richText = supportRichText, textAnchor = alignment, scaleFactor = 1f
            };
        }

        /// <summary>The text's width on one line, by the fixed glyph width.</summary>
        public float preferredWidth { get { return text.Length * TextGenerator.GlyphWidth(fontSize); } }
        /// <summary>
        /// This is always one line of 1.2 times the font size, whatever the text or wrapping,
        /// unlike Unity, which measures the generated text.
        /// </summary>
        public float preferredHeight { get { return fontSize * 1.2f; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Looks up an Image on the same object, whereas Unity returns the target graphic as an
        /// Image, which can sit on another object.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    /// <summary>
    /// Nothing in this stub invokes onClick, while Unity's Button invokes it on a pointer click or
    /// a submit event.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float current;
        public float value
        {
            get { return current; }
            set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        float current;
        public float value
        {
            get { return current; }
            set { float v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        public Vector2 velocity;
        Vector2 position;

        public Vector2 normalizedPosition
        {
            get { return position; }
            // Stores the value and passes it to the scrollbars without moving content, unlike
            // Unity, where setting it moves the content within its viewport.
            set
            {
                if (value == position) return;
                position = value;
                if (horizontalScrollbar != null) horizontalScrollbar.value = value.x;
                if (verticalScrollbar != null) verticalScrollbar.value = value.y;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;
        /// <summary>
        /// The group is never consulted, so turning one toggle on does not turn the others in its
        /// group off as Unity's ToggleGroup does.
        /// </summary>
        public bool isOn { get { return on; } set { if (value == on) return; on = value; onValueChanged.Invoke(value); } }
    }
    public class ToggleGroup : UIBehaviour { }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        public Graphic placeholder;
        string current = "";
        public string text { get { return current; } set { current = value ?? ""; if (textComponent != null) textComponent.text = current; onValueChanged.Invoke(current); } }
        // As Unity's: activating selects the field and it takes input from the frame's LateUpdate on,
        // until it is deactivated or something else is selected.
        bool allowInput, activateNextUpdate;
        public bool isFocused { get { return allowInput && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; } }
        public void ActivateInputField() { Select(); activateNextUpdate = true; }
        public void DeactivateInputField() { allowInput = false; }
        void LateUpdate() { if (activateNextUpdate) { activateNextUpdate = false; allowInput = true; } }
    }

    public class LayoutElement : UIBehaviour { public float preferredWidth = -1, preferredHeight = -1, minWidth = -1, minHeight = -1; }
    /// <summary>
    /// These are empty here, whereas Unity's Mask clips its children's graphics and
    /// ContentSizeFitter resizes its rect; neither happens in this stub.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }
    public class Mask : UIBehaviour { }
}
