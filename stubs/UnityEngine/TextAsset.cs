// Stand-in for UnityEngine's TextAsset (built from a string).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string _text;

        public TextAsset(string text)
        {
            _text = text ?? string.Empty;
        }

        public string text
        {
            get { return _text; }
        }
    }
}
