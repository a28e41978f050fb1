// Stand-in for Unity's UI components (UnityEngine.UI): the state that the game's code sets and reads, and the events
// it listens to (setting a toggle, an input's text or a scrollbar raises them, a toggle group keeps one toggle on);
// nothing is drawn and no layout is computed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        protected virtual void Start() { }

        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;

        /// <summary>Would size the rectangle to the sprite's pixels; the stand-in's sprites have no pixels, so it keeps the size.</summary>
        public void SetNativeSize() { }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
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
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        bool InActiveGroup { get { return m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled; } }

        /// <summary>Setting it raises onValueChanged; in an active group, turning one on turns the others off, and
        /// the last one on stays on unless the group allows switching off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && InActiveGroup && !m_Group.allowSwitchOff && !m_Group.toggles.Any(t => t != this && t.m_IsOn)) return;
                m_IsOn = value;
                if (value && InActiveGroup) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.toggles.Remove(this);
                m_Group = value;
                if (isActiveAndEnabled) OnEnable();
            }
        }

        protected virtual void OnEnable()
        {
            if (m_Group == null) return;
            if (!m_Group.toggles.Contains(this)) m_Group.toggles.Add(this);
            if (m_IsOn && InActiveGroup) m_Group.NotifyToggleOn(this);
        }

        protected virtual void OnDisable()
        {
            if (m_Group != null) m_Group.toggles.Remove(this);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        /// <summary>The enabled toggles that name this group (runtime state, not copied by Instantiate).</summary>
        [System.NonSerialized] internal List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != on) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();
        [SerializeField] float m_Value;

        /// <summary>In [0, 1]; a change raises onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Keeps the scroll position as a normalized position (0..1 each way, 1 = top); a change raises onValueChanged.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Position = new Vector2(0f, 1f);

        public float horizontalNormalizedPosition { get { return m_Position.x; } set { SetPosition(new Vector2(value, m_Position.y)); } }

        public float verticalNormalizedPosition { get { return m_Position.y; } set { SetPosition(new Vector2(m_Position.x, value)); } }

        void SetPosition(Vector2 p)
        {
            p = new Vector2(Mathf.Clamp01(p.x), Mathf.Clamp01(p.y));
            if (p == m_Position) return;
            m_Position = p;
            onValueChanged.Invoke(p);
        }

        public void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>Moves the position against the pointer's motion, one view size for the whole range (there is no content layout).</summary>
        public void OnDrag(PointerEventData eventData)
        {
            Vector2 size = ((RectTransform)transform).sizeDelta;
            if (size.x > 0 && size.y > 0) SetPosition(m_Position - new Vector2(eventData.delta.x / size.x, eventData.delta.y / size.y));
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>Hits the UI object that the current EventSystem's pointer is over when it lies under this canvas and
        /// carries a Graphic (positions are not tested: there is no layout).</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            EventSystem es = EventSystem.current;
            GameObject over = es == null ? null : es.pointerOverObject;
            if (over == null || !over.activeInHierarchy || over.GetComponent<Graphic>() == null) return;
            for (Transform t = over.transform; t != null; t = t.parent)
                if (t == transform)
                {
                    resultAppendList.Add(new RaycastResult { gameObject = over });
                    return;
                }
        }
    }
}
