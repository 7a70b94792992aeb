// Stand-in for UnityEngine.UI: the widgets keep their values (text, input, toggle, image, scroll) so the console can show and use them; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// These and SetVerticesDirty and SetNativeSize do nothing in this stub, while Unity marks
        /// the graphic for rebuild or resizes it to its sprite.
        /// </summary>
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetNativeSize() { }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            color = ((Graphic)source).color;
            raycastTarget = ((Graphic)source).raycastTarget;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        public Sprite sprite;
        /// <summary>
        /// Here this reads and writes sprite itself, so setting it replaces the sprite; in Unity it
        /// is a separate override that leaves sprite untouched.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public float fillAmount = 1f;
        public Type type;
        public FillMethod fillMethod;
        public bool preserveAspect;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            Image s = (Image)source;
            sprite = s.sprite;
            fillAmount = s.fillAmount;
            type = s.type;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            texture = ((RawImage)source).texture;
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public bool supportRichText = true;
        /// <summary>
        /// A rough size of length times font size (5 characters at 14 gives 70), unlike Unity,
        /// which measures the font's glyphs.
        /// </summary>
        public float preferredWidth => text.Length * fontSize;
        public float preferredHeight => fontSize * 1.2f * (1 + text.Split('\n').Length - 1);

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            text = ((Text)source).text;
            fontSize = ((Text)source).fontSize;
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public bool IsInteractable() => interactable && isActiveAndEnabled;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            interactable = ((Selectable)source).interactable;
            targetGraphic = (Graphic)map(((Selectable)source).targetGraphic);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            on = ((Toggle)source).on;
            group = (ToggleGroup)map(((Toggle)source).group);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> members = new List<Toggle>();

        /// <summary>
        /// Turns off the other toggles under this object whose group is this one; Unity walks the
        /// toggles registered with the group instead of searching children.
        /// </summary>
        internal void NotifyToggleOn(Toggle t)
        {
            foreach (Toggle other in GetComponentsInChildren<Toggle>(true))
            {
                if (other != t && other.group == this) other.isOn = false;
            }
        }

        public void RegisterToggle(Toggle t) => members.Add(t);
        public bool AnyTogglesOn() => Array.Exists(GetComponentsInChildren<Toggle>(true), x => x.group == this && x.isOn);
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public ContentType contentType;
        public Text textComponent;
        public Graphic placeholder;
        string value = "";

        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange => onValueChanged;

        public string text
        {
            get => value;
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (this.value == v) return;
                this.value = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Always false here and the two methods below do nothing, unlike Unity, where the field
        /// takes and drops keyboard focus.
        /// </summary>
        public bool isFocused => false;
        public void ActivateInputField() { }
        public void DeactivateInputField() { }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            value = ((InputField)source).value;
            characterLimit = ((InputField)source).characterLimit;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        float current;

        public float value
        {
            get => current;
            set
            {
                // wholeNumbers is ignored here, while Unity also rounds the value when it is set.
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            Slider s = (Slider)source;
            minValue = s.minValue;
            maxValue = s.maxValue;
            current = s.current;
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
        public float size;
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal;
        public bool vertical = true;
        public Vector2 velocity;
        Vector2 normalized = new Vector2(0, 1);

        public Vector2 normalizedPosition
        {
            get => normalized;
            set
            {
                // The value is only stored and reported at once; Unity derives it from the content
                // and viewport bounds and moves the content.
                if (normalized == value) return;
                normalized = value;
                onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition { get => normalized.y; set => normalizedPosition = new Vector2(normalized.x, value); }
        public float horizontalNormalizedPosition { get => normalized.x; set => normalizedPosition = new Vector2(value, normalized.y); }
        public void StopMovement() => velocity = Vector2.zero;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            content = (RectTransform)map(((ScrollRect)source).content);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Corner startCorner;
        public Axis startAxis;
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            startCorner = ((GridLayoutGroup)source).startCorner;
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup { public float spacing; }
    public class VerticalLayoutGroup : LayoutGroup { public float spacing; }

    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour { public float preferredHeight, preferredWidth; }
    public class Mask : UIBehaviour { }
    /// <summary>
    /// Empty here; Unity's Outline adds shifted copies of the vertices.
    /// </summary>
    public class Outline : BaseMeshEffect { public override void ModifyMesh(VertexHelper vh) { } }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount => vertices.Count;
        public void AddVert(UIVertex v) => vertices.Add(v);
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;

        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
