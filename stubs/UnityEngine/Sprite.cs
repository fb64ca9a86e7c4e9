// Stand-in for UnityEngine's Sprite (a rectangle of a texture with a pivot and a pixels-per-unit scale).
namespace UnityEngine
{
    public class Sprite : Object
    {
        Rect _rect;
        Vector2 _pivot;
        float _pixelsPerUnit;

        Sprite()
        {
        }

        // pivot is normalized (0..1) within rect, as Unity takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var sprite = new Sprite();
            sprite._rect = rect;
            sprite._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite._pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        // In local units around the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0f);
                var center = new Vector3((_rect.width / 2f - _pivot.x) / _pixelsPerUnit, (_rect.height / 2f - _pivot.y) / _pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
