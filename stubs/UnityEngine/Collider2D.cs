// Stand-in for UnityEngine's Collider2D (base of the 2D colliders; see Physics2DSimulation).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // On this object or the nearest parent that has one.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                GetWorldBox(out Vector2 center, out Vector2 size);
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        internal virtual void GetWorldBox(out Vector2 center, out Vector2 size)
        {
            center = transform.position;
            size = Vector2.zero;
        }
    }
}
