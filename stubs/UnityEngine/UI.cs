// Stand-in for the Unity engine (UnityEngine.UI and UnityEngine.Events): not the real engine.

namespace UnityEngine.Events
{
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get
            {
                RectTransform r = GetComponent<RectTransform>();
                return r is null ? gameObject.AddComponent<RectTransform>() : r;
            }
        }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Unity's Button exposes an onClick event, but this stub declares no members at all.
    /// </summary>
    public class Button : Selectable
    {
    }

    public class Outline : Behaviour
    {
    }
}
