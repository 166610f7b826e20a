// Stand-in for Unity's 2D physics, kept plain: gravity and forces on dynamic bodies, axis-aligned
// box colliders, push-out along the smaller overlap, and the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] internal Vector2 _pendingForce;

        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }

        // The velocity changes by force / mass over the next step.
        public void AddForce(Vector2 force)
        {
            _pendingForce += force;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }

        /// <summary>
        /// The box ignores the transform's rotation, whereas Unity's colliders turn with their
        /// transform.
        /// </summary>
        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = transform.position + Vector3.Scale(offset, scale);
            var half = new Vector2(Math.Abs(Size.x * scale.x) / 2, Math.Abs(Size.y * scale.y) / 2);
            min = center - half;
            max = center + half;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector2 Size
        {
            get { return size; }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        private const float ContactTolerance = 0.01f;
        private const float MaxStepMove = 2f;
        private const float MaxSubstepMove = 0.25f;

        private static HashSet<Tuple<Collider2D, Collider2D>> _contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static HashSet<Tuple<Collider2D, Collider2D>> _triggers = new HashSet<Tuple<Collider2D, Collider2D>>();

        /// <summary>
        /// Read-only and fixed, whereas Unity lets scripts set Physics2D.gravity.
        /// </summary>
        public static Vector2 gravity { get; } = new Vector2(0, -9.81f);

        internal static void Reset()
        {
            _contacts.Clear();
            _triggers.Clear();
        }

        internal static void Step(float step)
        {
            if (step <= 0)
            {
                return;
            }
            List<Collider2D> colliders = EngineHost.SceneObjects()
                .Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled)
                .ToList();
            var contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
            foreach (Rigidbody2D body in EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                // Kinematic bodies are skipped as well, so their velocity moves nothing, whereas
                // Unity moves a kinematic Rigidbody2D by its velocity, without gravity or
                // collision response.
                if (body.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                body.velocity += (gravity * body.gravityScale + body._pendingForce / body.mass) * step;
                body._pendingForce = Vector2.zero;
                List<Collider2D> own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
                List<Collider2D> solid = colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body).ToList();
                // As Box2D, a body moves at most MaxStepMove a step; continuous detection moves it in short
                // substeps, so it cannot pass through a collider.
                float move = (float)Math.Sqrt(body.velocity.x * body.velocity.x + body.velocity.y * body.velocity.y) * step;
                if (move > MaxStepMove)
                {
                    body.velocity *= MaxStepMove / move;
                    move = MaxStepMove;
                }
                int substeps = Math.Max(1, (int)Math.Ceiling(move / MaxSubstepMove));
                for (int substep = 0; substep < substeps; substep++)
                {
                    body.transform.position += (Vector3)(body.velocity * (step / substeps));
                    foreach (Collider2D collider in own)
                    {
                        foreach (Collider2D other in solid)
                        {
                            if (PushOut(body, collider, other))
                            {
                                contacts.Add(Tuple.Create(collider, other));
                            }
                        }
                    }
                }
            }
            foreach (var ended in _contacts.Where(c => !contacts.Contains(c)).ToList())
            {
                Notify("OnCollisionExit2D", ended.Item1, ended.Item2, true);
            }
            foreach (var begun in contacts.Where(c => !_contacts.Contains(c)).ToList())
            {
                Notify("OnCollisionEnter2D", begun.Item1, begun.Item2, true);
            }
            _contacts = contacts;

            var triggers = new HashSet<Tuple<Collider2D, Collider2D>>();
            foreach (Collider2D withBody in colliders.Where(c => c.attachedRigidbody != null))
            {
                foreach (Collider2D other in colliders)
                {
                    if (other == withBody || other.attachedRigidbody == withBody.attachedRigidbody || !(withBody.isTrigger || other.isTrigger))
                    {
                        continue;
                    }
                    var pair = other.attachedRigidbody != null && other.GetHashCode() < withBody.GetHashCode()
                        ? Tuple.Create(other, withBody) : Tuple.Create(withBody, other);
                    // Triggers only get the enter message, never a stay or exit one, whereas Unity
                    // also sends OnTriggerStay2D and OnTriggerExit2D; collisions likewise get no
                    // OnCollisionStay2D.
                    if (Overlap(withBody, other, 0) && triggers.Add(pair) && !_triggers.Contains(pair))
                    {
                        Notify("OnTriggerEnter2D", pair.Item1, pair.Item2, false);
                    }
                }
            }
            _triggers = triggers;
        }

        private static bool Overlap(Collider2D a, Collider2D b, float tolerance)
        {
            Vector2 aMin, aMax, bMin, bMax;
            a.Bounds(out aMin, out aMax);
            b.Bounds(out bMin, out bMax);
            return Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x) > -tolerance
                && Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y) > -tolerance;
        }

        // Moves the body out of a solid collider along the smaller overlap, stopping it along that axis.
        // Returns whether the two are in contact.
        private static bool PushOut(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            Vector2 aMin, aMax, bMin, bMax;
            own.Bounds(out aMin, out aMax);
            other.Bounds(out bMin, out bMax);
            float overlapX = Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x);
            float overlapY = Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y);
            if (overlapX <= -ContactTolerance || overlapY <= -ContactTolerance)
            {
                return false;
            }
            // No friction or bounce is applied: only the velocity into the surface is zeroed,
            // whereas Unity's solver also applies friction and bounciness from physics materials.
            if (overlapX > 0 && overlapY > 0)
            {
                Vector2 velocity = body.velocity;
                if (overlapY <= overlapX)
                {
                    float direction = aMin.y + aMax.y >= bMin.y + bMax.y ? 1 : -1;
                    body.transform.position += new Vector3(0, direction * overlapY, 0);
                    if (velocity.y * direction < 0)
                    {
                        velocity.y = 0;
                    }
                }
                else
                {
                    float direction = aMin.x + aMax.x >= bMin.x + bMax.x ? 1 : -1;
                    body.transform.position += new Vector3(direction * overlapX, 0, 0);
                    if (velocity.x * direction < 0)
                    {
                        velocity.x = 0;
                    }
                }
                body.velocity = velocity;
            }
            return true;
        }

        private static void Notify(string message, Collider2D a, Collider2D b, bool collision)
        {
            EngineHost.SendToAll(a.gameObject, message, collision ? (object)new Collision2D { collider = b } : b);
            EngineHost.SendToAll(b.gameObject, message, collision ? (object)new Collision2D { collider = a } : a);
        }
    }
}
