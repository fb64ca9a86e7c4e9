// Stand-in for UnityEngine's Font (no glyphs: a named asset only).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }
}
