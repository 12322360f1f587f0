// Stand-in for Unity's UI module (UnityEngine.UI: Graphic, Image, Text, Slider, GraphicRaycaster)
// and UnityEngine.EventSystems (PointerEventData, RaycastResult). Plain: nothing is drawn; values,
// their ranges and hit rectangles are real.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        Color tint = Color.white;
        public virtual Color color { get => tint; set => tint = value; }
    }

    public class Image : Graphic
    {
        float fill = 1;
        /// <summary>Kept in 0..1.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0, 1); }
    }

    public class Text : Graphic
    {
        string content = "";
        public virtual string text { get => content; set => content = value; }
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float minValue = 0, maxValue = 1;
        /// <summary>Kept between minValue and maxValue.</summary>
        public virtual float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>Lists the active Images and Texts at or under this object whose rectangle holds the pointer.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            void Walk(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                if (t is RectTransform r && (t.GetComponent<Image>() != null || t.GetComponent<Text>() != null))
                {
                    Vector3 half = Vector3.Scale(r.sizeDelta, r.lossyScale) / 2, d = (Vector3)eventData.position - r.position;
                    if (Mathf.Abs(d.x) <= half.x && Mathf.Abs(d.y) <= half.y) resultAppendList.Add(new RaycastResult { gameObject = t.gameObject });
                }
                foreach (Transform c in t.children) Walk(c);
            }
            Walk(transform);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
    public abstract class BaseEventData
    {
        protected BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
