// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies move by their velocity each
// fixed step, with no gravity, and meet only colliders without a body. A new overlap with a
// trigger sends OnTriggerEnter2D to both; with a solid collider the body is pushed out, its
// velocity turned away on the axis of least overlap, and OnCollisionEnter2D goes to both, with
// the point of the collider nearest to the body's centre as the contact.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var center = transform.position + Vector3.Scale(offset, scale);
                return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        [NonSerialized] internal HashSet<Collider2D> touching = new HashSet<Collider2D>();
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        internal static void Step(float dt)
        {
            var colliders = Player.Live<Collider2D>().Where(c => c.enabled && c.GetComponent<Rigidbody2D>() == null).ToArray();
            foreach (var body in Player.Live<Rigidbody2D>())
            {
                if (body.destroyed || !body.gameObject.activeInHierarchy) continue;
                body.transform.position += (Vector3)(body.velocity * dt);
                var mine = body.GetComponent<Collider2D>();
                var now = new HashSet<Collider2D>();
                foreach (var other in colliders)
                {
                    if (mine == null || !mine.enabled || other.destroyed || !other.enabled || !Overlaps(mine.bounds, other.bounds)) continue;
                    now.Add(other);
                    if (body.touching.Contains(other)) continue;
                    if (mine.isTrigger || other.isTrigger)
                    {
                        Player.SendToObject(body.gameObject, "OnTriggerEnter2D", other);
                        Player.SendToObject(other.gameObject, "OnTriggerEnter2D", mine);
                        continue;
                    }
                    Bounds a = mine.bounds, b = other.bounds;
                    var point = new Vector2(Mathf.Clamp(a.center.x, b.min.x, b.max.x), Mathf.Clamp(a.center.y, b.min.y, b.max.y));
                    float dx = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), dy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
                    var position = body.transform.position;
                    var velocity = body.velocity;
                    if (dx < dy)
                    {
                        bool left = a.center.x < b.center.x;
                        position.x += left ? -dx : dx;
                        velocity.x = left ? -Math.Abs(velocity.x) : Math.Abs(velocity.x);
                    }
                    else
                    {
                        bool below = a.center.y < b.center.y;
                        position.y += below ? -dy : dy;
                        velocity.y = below ? -Math.Abs(velocity.y) : Math.Abs(velocity.y);
                    }
                    body.transform.position = position;
                    body.velocity = velocity;
                    var contacts = new[] { new ContactPoint2D { point = point } };
                    Player.SendToObject(body.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other, contacts = contacts });
                    Player.SendToObject(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = mine, contacts = contacts });
                }
                body.touching = now;
            }
        }

        static bool Overlaps(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }
}
