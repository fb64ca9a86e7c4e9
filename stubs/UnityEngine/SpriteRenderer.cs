// Stand-in for UnityEngine's SpriteRenderer (stores its sprite and tint; its bounds come from the sprite).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        Sprite _sprite;
        [SerializeField]
        Color _color = Color.white;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        internal override Vector3 LocalSize()
        {
            if (_sprite == null)
            {
                return Vector3.zero;
            }
            return _sprite.bounds.size;
        }
    }
}
