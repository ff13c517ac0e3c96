// A plain stand-in for the game engine's UI parts. Positions are screen pixels, origin bottom left.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
        public float maxValue = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
