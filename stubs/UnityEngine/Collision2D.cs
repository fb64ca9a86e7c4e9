// Stand-in for UnityEngine's Collision2D and ContactPoint2D (what OnCollisionEnter2D receives).
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal Vector2 _point;

        public Vector2 point { get { return _point; } }
    }

    public class Collision2D
    {
        readonly Collider2D _collider;
        readonly Collider2D _otherCollider;
        readonly ContactPoint2D[] _contacts;

        internal Collision2D(Collider2D collider, Collider2D otherCollider, ContactPoint2D contact)
        {
            _collider = collider;
            _otherCollider = otherCollider;
            _contacts = new[] { contact };
        }

        // The other object's collider; otherCollider is the receiver's own.
        public Collider2D collider { get { return _collider; } }
        public Collider2D otherCollider { get { return _otherCollider; } }
        public ContactPoint2D[] contacts { get { return _contacts; } }
    }
}
