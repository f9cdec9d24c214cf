// Stand-in for Unity's UI package (UnityEngine.UI): the fields the scripts set and read. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Component { }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
    }

    /// <summary>Its value stays between 0 and 1.</summary>
    public class Slider : Component
    {
        float current;

        public float value { get => current; set => current = System.Math.Clamp(value, 0, 1); }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, disabledSprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public SpriteState spriteState;
        public Graphic targetGraphic;
    }
}
