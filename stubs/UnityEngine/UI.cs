// Stand-in for UnityEngine.UI: widgets keep their state (text, sprite, colour, isOn...) and fire their events; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {

    public abstract class Graphic : MonoBehaviour {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }


    public class Text : Graphic {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : Graphic {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        // Sizes the rectangle to the sprite's pixels.
        public void SetNativeSize() {
            if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    [Serializable]
    public struct SpriteState {
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : MonoBehaviour {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] SpriteState m_SpriteState;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
        // The target graphic as an Image; with none set, the Image on the same object (as the editor sets it).
        public Image image {
            get {
                if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Image>();
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }
    }

    public class Button : Selectable {
    }

    public class Toggle : Selectable {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn {
            get { return m_IsOn; }
            set {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public Color caretColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        // Setting the text fires onValueChanged.
        public string text {
            get { return m_Text; }
            set {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : MonoBehaviour {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        RectTransform View { get { return (RectTransform)transform; } }
        float Hidden(int axis) { return content == null ? 0f : content.rect.size[axis] - View.rect.size[axis]; }

        // 0 is the bottom (or left) end, 1 the top (or right) end, as in Unity.
        public float verticalNormalizedPosition {
            get {
                float h = Hidden(1);
                if (h <= 0f) return content != null && content.anchoredPosition.y > 0f ? 0f : 1f;
                return 1f - content.anchoredPosition.y / h;
            }
            set {
                if (content == null) return;
                float h = Mathf.Max(0f, Hidden(1));
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - Mathf.Clamp01(value)) * h);
                onValueChanged.Invoke(normalizedPosition);
            }
        }
        public float horizontalNormalizedPosition {
            get {
                float h = Hidden(0);
                if (h <= 0f) return content != null && content.anchoredPosition.x < 0f ? 1f : 0f;
                return -content.anchoredPosition.x / h;
            }
        }
        public Vector2 normalizedPosition {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }
    }

    public class ContentSizeFitter : MonoBehaviour {
        /// <summary>
        /// Does nothing. Unity's fitter sets the rectangle's width to the layout's preferred or
        /// minimum width, as configured.
        /// </summary>
        public void SetLayoutHorizontal() { }
    }

    public class Shadow : MonoBehaviour {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow { }
}
