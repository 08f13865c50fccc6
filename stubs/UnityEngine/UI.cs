// Stand-in for the Unity engine (UnityEngine.UI widgets, Canvas, CanvasGroup, RectTransformUtility): plain state and events, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        float? a;
        bool noBlock;
        public float alpha { get => a ?? 1; set => a = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get => !noBlock; set => noBlock = !value; }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// This stub ignores cam and treats the screen point as a world position, and it always
        /// returns true. Unity projects the point through the camera and returns false when the ray
        /// misses the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Transform t = rect;
            Vector3 d = Quaternion.Inverse(t.rotation) * ((Vector3)screenPoint - t.position), s = t.lossyScale;
            localPoint = new Vector2(d.x / s.x, d.y / s.y);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p);
            return rect.rect.Contains(p);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color? col;
        Material mat;
        bool noRaycast;
        public virtual Color color { get => col ?? Color.white; set => col = value; }
        public virtual Material material
        {
            // Each graphic here makes its own default material the first time it is read, while
            // Unity hands back one shared default material.
            get { if (mat == null) mat = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }; return mat; }
            set => mat = value;
        }
        public bool raycastTarget { get => !noRaycast; set => noRaycast = !value; }
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string t;
        public virtual string text { get => t ?? ""; set => t = value; }
    }

    public class Image : MaskableGraphic { }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent e;
        public ButtonClickedEvent onClick { get => e ?? (e = new ButtonClickedEvent()); set => e = value; }
    }

    public class Toggle : Selectable
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Dropdown : Selectable
    {
        [System.Serializable] public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        [System.Serializable] public class DropdownEvent : UnityEvent<int> { }
        int v;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public int value { get => v; set => Set(value, true); }
        void Set(int i, bool notify)
        {
            if (i == v || options.Count == 0) return;
            v = Mathf.Clamp(i, 0, options.Count - 1);
            if (notify) onValueChanged.Invoke(v);
        }
        public void ClearOptions() { options.Clear(); v = 0; }
    }

    public class InputField : Selectable
    {
        [System.Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string t;
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text
        {
            get => t ?? "";
            set { if (value == text) return; t = value; if (textComponent != null) textComponent.text = text; onValueChanged.Invoke(text); }
        }
    }

    public class Scrollbar : Selectable { }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}
