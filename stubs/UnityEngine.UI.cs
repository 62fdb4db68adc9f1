// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems) and for TextMesh Pro (TMPro):
// widgets, layout groups and the raycaster of a screen overlay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click; a locked button ignores it.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled) onClick.Invoke();
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        int selected;

        /// <summary>Clamped to the options; a change fires onValueChanged.</summary>
        public int value
        {
            get => selected;
            set
            {
                int v = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (v == selected) return;
                selected = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        public float value
        {
            get => current;
            // There is no minValue or maxValue here, so any value is kept and reported; Unity
            // clamps the value to the slider's range.
            set { if (value == current) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public abstract class LayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
        internal override void OnEnabled() => Lay();

        internal abstract void Lay();

        protected IEnumerable<RectTransform> Items() =>
            transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();
    }

    /// <summary>Lays the active children top-down from the top edge, centred.</summary>
    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;

        /// <summary>
        /// Always centres children horizontally and keeps their heights, with no childAlignment or
        /// child-size settings as Unity's group has.
        /// </summary>
        internal override void Lay()
        {
            Rect r = ((RectTransform)transform).rect;
            float y = r.yMax - padding.top;
            foreach (RectTransform c in Items())
            {
                float h = c.rect.height;
                c.position = new Vector3(r.center.x, y - h / 2, c.position.z);
                y -= h + spacing;
            }
        }
    }

    /// <summary>Lays the active children in rows of cells from the top left.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing;

        internal override void Lay()
        {
            Rect r = ((RectTransform)transform).rect;
            int columns = Math.Max(1, (int)((r.width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (RectTransform c in Items())
            {
                c.sizeDelta = cellSize;
                c.position = new Vector3(r.xMin + padding.left + i % columns * (cellSize.x + spacing.x) + cellSize.x / 2,
                    r.yMax - padding.top - i / columns * (cellSize.y + spacing.y) - cellSize.y / 2, c.position.z);
                i++;
            }
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Every active object of this subtree whose rect holds the point, front-most first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Hits any active RectTransform in the subtree, not only Graphic components with
            // raycastTarget set, as Unity's raycaster does.
            foreach (GameObject g in Engine.Subtree(gameObject).Where(g => g.activeInHierarchy).Reverse())
                if (g.transform is RectTransform r && r.rect.Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g });
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
