// Stand-in for UnityEngine's Rigidbody2D (velocity integrated each fixed step with linear drag; no forces).
using System;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] Vector2 _velocity;

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }

        // Kinematic bodies move by their velocity too but drag does not slow them.
        internal void Integrate(float dt)
        {
            transform.position += (Vector3)(_velocity * dt);
            if (!isKinematic) _velocity *= 1f / (1f + drag * dt);
        }
    }
}
