// Stand-in for UnityEngine's BoxCollider2D (axis-aligned box; rotation is ignored).
using System;

namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        // World box: position + offset * lossyScale, size * |lossyScale|.
        internal void GetWorldBox(out Vector2 center, out Vector2 worldSize)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            center = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            worldSize = new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y));
        }
    }
}
