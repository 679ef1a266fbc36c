// Stand-in for the Unity engine's UI: the widgets' state, with no drawing. A button's handler is
// called by the host, as a press on the screen would.
namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
    }
}
