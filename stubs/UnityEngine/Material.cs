// Stand-in for UnityEngine's Material (no shader: colors by property name are stored only).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
        }

        internal Material(string name)
        {
            this.name = name;
        }

        // A property never set reads as white.
        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }
}
