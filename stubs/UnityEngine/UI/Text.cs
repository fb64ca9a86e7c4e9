// Stand-in for UnityEngine.UI's Text (stores its string and font).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        string _text = string.Empty;
        [SerializeField]
        Font _font;

        public virtual string text
        {
            get { return _text; }
            // Stores only; Unity's setter also redraws.
            set { _text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return _font; }
            set { _font = value; }
        }
    }
}
