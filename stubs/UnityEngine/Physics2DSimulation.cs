// Internals of the Unity stand-in: the 2D physics step (velocity integration and box overlaps).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Physics2DSimulation
    {
        static HashSet<(int, int)> s_touching = new HashSet<(int, int)>();

        internal static void Reset() { s_touching.Clear(); }

        // One fixed step, after FixedUpdate: move bodies, then send enter messages for pairs that start overlapping.
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in World.Bodies.ToArray())
            {
                if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Integrate(dt);
            }

            var colliders = new List<BoxCollider2D>();
            foreach (Collider2D c in World.Colliders)
            {
                // Only box colliders take part, and layers are never checked; in Unity other 2D
                // collider shapes collide too, and the layer collision matrix can exclude pairs.
                if (c is BoxCollider2D box && !c.destroyed && c.enabled && c.gameObject.activeInHierarchy) colliders.Add(box);
            }
            int count = colliders.Count;
            var bodies = new Rigidbody2D[count];
            var centers = new Vector2[count];
            var sizes = new Vector2[count];
            var order = new int[count];
            var minX = new float[count];
            for (int i = 0; i < count; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                colliders[i].GetWorldBox(out centers[i], out sizes[i]);
                minX[i] = centers[i].x - sizes[i].x / 2f;
                order[i] = i;
            }
            // sweep along x: only boxes whose x ranges meet are compared
            Array.Sort(order, (p, q) => minX[p] != minX[q] ? minX[p].CompareTo(minX[q]) : p.CompareTo(q));

            var touching = new HashSet<(int, int)>();
            var entered = new List<(BoxCollider2D, BoxCollider2D, Vector2)>();
            for (int oi = 0; oi < count; oi++)
            {
                int i = order[oi];
                float maxX = centers[i].x + sizes[i].x / 2f;
                for (int oj = oi + 1; oj < count && minX[order[oj]] < maxX; oj++)
                {
                    int j = order[oj];
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] == bodies[j]) continue;
                    float overlapX = (sizes[i].x + sizes[j].x) / 2f - Math.Abs(centers[i].x - centers[j].x);
                    float overlapY = (sizes[i].y + sizes[j].y) / 2f - Math.Abs(centers[i].y - centers[j].y);
                    if (overlapX <= 0f || overlapY <= 0f) continue;
                    int a = colliders[i].GetInstanceID(), b = colliders[j].GetInstanceID();
                    var key = a < b ? (a, b) : (b, a);
                    touching.Add(key);
                    if (s_touching.Contains(key)) continue;
                    // centre of the overlap rectangle
                    float left = Math.Max(centers[i].x - sizes[i].x / 2f, centers[j].x - sizes[j].x / 2f);
                    float right = Math.Min(centers[i].x + sizes[i].x / 2f, centers[j].x + sizes[j].x / 2f);
                    float bottom = Math.Max(centers[i].y - sizes[i].y / 2f, centers[j].y - sizes[j].y / 2f);
                    float top = Math.Min(centers[i].y + sizes[i].y / 2f, centers[j].y + sizes[j].y / 2f);
                    // One contact at the overlap's centre; Unity reports the contact points its
                    // solver finds, which can be several.
                    var point = new Vector2((left + right) / 2f, (bottom + top) / 2f);
                    entered.Add((colliders[i], colliders[j], point));
                }
            }
            s_touching = touching;

            foreach (var (a, b, point) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Deliver(a, "OnTriggerEnter2D", b);
                    Deliver(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Deliver(a, "OnCollisionEnter2D", new Collision2D(b, a, new ContactPoint2D { _point = point }));
                    Deliver(b, "OnCollisionEnter2D", new Collision2D(a, b, new ContactPoint2D { _point = point }));
                }
            }
        }

        // To every MonoBehaviour on the collider's object and, if different, on its rigidbody's object
        // (disabled ones included, as in Unity).
        static void Deliver(Collider2D own, string message, object arg)
        {
            if (own.destroyed) return;
            var targets = new List<GameObject> { own.gameObject };
            Rigidbody2D rb = own.attachedRigidbody;
            if (rb != null && rb.gameObject != own.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed) World.Send(mb, message, arg);
                }
            }
        }
    }
}
