// Stand-in of the Unity engine: plain box physics. Colliders are world-aligned boxes; bodies fall,
// take forces and drag, are pushed out of solid colliders and lose their velocity into them.
// Collision and trigger messages go to both objects; colliders under one root never touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual bool getBox(out Vector3 pMin, out Vector3 pMax)
        {
            pMin = pMax = Vector3.zero;
            return false;
        }

        // The body this collider moves with: on its object or above it.
        internal Rigidbody attachedBody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The center offset is scaled but not rotated, so on a turned object the box sits where
        /// Unity's box collider, which turns with its transform, would not.
        /// </summary>
        internal override bool getBox(out Vector3 pMin, out Vector3 pMax)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
            Vector3 mid = transform.position + Vector3.Scale(center, scale);
            pMin = mid - half;
            pMax = mid + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        private Vector3 m_force = Vector3.zero;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 pForce)
        {
            m_force += pForce;
        }

        internal Vector3 takeForce()
        {
            Vector3 force = m_force;
            m_force = Vector3.zero;
            return force;
        }
    }

    /// <summary>
    /// Nothing in this file reads the break force, so a joint here neither links bodies nor breaks,
    /// unlike Unity's joints.
    /// </summary>
    public class Joint : Component
    {
        public float breakForce = Mathf.Infinity;
    }

    public class CharacterJoint : Joint
    {
    }

    public struct ContactPoint
    {
        internal Vector3 m_point;
        internal Vector3 m_normal;

        public Vector3 point { get { return m_point; } }
        public Vector3 normal { get { return m_normal; } }
    }

    public class Collision
    {
        internal GameObject m_other;
        internal ContactPoint[] m_contacts;

        public GameObject gameObject { get { return m_other; } }
        public Transform transform { get { return m_other.transform; } }
        public ContactPoint[] contacts { get { return m_contacts; } }
    }

    /// <summary>
    /// Unity's hit also exposes distance, collider and transform; here only the point and normal
    /// can be read.
    /// </summary>
    public struct RaycastHit
    {
        internal Vector3 m_point;
        internal Vector3 m_normal;
        internal float m_distance;

        public Vector3 point { get { return m_point; } }
        public Vector3 normal { get { return m_normal; } }
    }

    public sealed class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Pairs touching in the last step, for Enter against Stay.
        private static HashSet<string> s_lastPairs = new HashSet<string>();

        public static bool Raycast(Vector3 pOrigin, Vector3 pDirection, out RaycastHit pHitInfo, float pDistance)
        {
            return Raycast(pOrigin, pDirection, out pHitInfo, pDistance, DefaultRaycastLayers);
        }

        // Solid colliders on the mask's layers; a box the ray starts in is not hit.
        public static bool Raycast(Vector3 pOrigin, Vector3 pDirection, out RaycastHit pHitInfo, float pDistance, int pLayerMask)
        {
            pHitInfo = new RaycastHit();
            Vector3 dir = pDirection.normalized;
            bool found = false;
            foreach (Collider c in colliders())
            {
                Vector3 min, max;
                // Triggers are always skipped here, whereas Unity by default lets rays hit trigger
                // colliders too.
                if (c.isTrigger || (pLayerMask & (1 << c.gameObject.layer)) == 0 || !c.getBox(out min, out max))
                {
                    continue;
                }
                float enter = 0f;
                float exit = pDistance;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f)
                    {
                        miss = pOrigin[i] < min[i] || pOrigin[i] > max[i];
                        continue;
                    }
                    float t0 = (min[i] - pOrigin[i]) / dir[i];
                    float t1 = (max[i] - pOrigin[i]) / dir[i];
                    if (t0 > t1)
                    {
                        float swap = t0;
                        t0 = t1;
                        t1 = swap;
                    }
                    if (t0 > enter)
                    {
                        enter = t0;
                        axis = i;
                    }
                    exit = Mathf.Min(exit, t1);
                    miss = enter > exit;
                }
                if (miss || axis < 0 || (found && enter >= pHitInfo.m_distance))
                {
                    continue;
                }
                Vector3 normal = Vector3.zero;
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                pHitInfo.m_point = pOrigin + dir * enter;
                pHitInfo.m_normal = normal;
                pHitInfo.m_distance = enter;
                found = true;
            }
            return found;
        }

        private static List<Collider> colliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    Collider collider = c as Collider;
                    if (collider != null && collider.enabled && !collider.m_destroyed)
                    {
                        found.Add(collider);
                    }
                }
            }
            return found;
        }

        private static int depth(Transform pTransform)
        {
            return pTransform.parent == null ? 0 : depth(pTransform.parent) + 1;
        }

        internal static void step(float pDeltaTime)
        {
            List<Collider> all = colliders();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                if (!body.isKinematic)
                {
                    bodies.Add(body);
                }
            }
            // Parents first, so a child's own move is not undone by its parent's.
            bodies.Sort((a, b) => depth(a.transform).CompareTo(depth(b.transform)));

            List<Vector3> targets = new List<Vector3>();
            foreach (Rigidbody body in bodies)
            {
                Vector3 accel = body.takeForce() / body.mass;
                if (body.useGravity)
                {
                    accel += gravity;
                }
                body.velocity = (body.velocity + accel * pDeltaTime) * Mathf.Max(0f, 1f - body.drag * pDeltaTime);
                targets.Add(body.position + body.velocity * pDeltaTime);
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                bodies[i].position = targets[i];
            }

            HashSet<string> pairs = new HashSet<string>();
            List<KeyValuePair<Collider, Collider>> touches = new List<KeyValuePair<Collider, Collider>>();
            List<ContactPoint> contacts = new List<ContactPoint>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = 0; j < all.Count; j++)
                {
                    Collider a = all[i];
                    Collider b = all[j];
                    if (i == j || a.transform.root == b.transform.root)
                    {
                        continue;
                    }
                    // A trigger pair needs a body on either side; a solid pair is seen from the
                    // side of the moving body, which is pushed out.
                    bool trigger = a.isTrigger || b.isTrigger;
                    Rigidbody body = a.attachedBody();
                    if (trigger ? j < i || (body == null && b.attachedBody() == null) : body == null || !bodies.Contains(body))
                    {
                        continue;
                    }
                    Vector3 aMin, aMax, bMin, bMax;
                    if (!a.getBox(out aMin, out aMax) || !b.getBox(out bMin, out bMax))
                    {
                        continue;
                    }
                    Vector3 overlap = Vector3.zero;
                    int axis = 0;
                    bool apart = false;
                    // The depth to push out along each axis: a box inside another leaves by the nearer face.
                    for (int k = 0; k < 3; k++)
                    {
                        overlap[k] = Mathf.Min(aMax[k] - bMin[k], bMax[k] - aMin[k]);
                        apart |= overlap[k] <= 0f;
                        if (overlap[k] < overlap[axis])
                        {
                            axis = k;
                        }
                    }
                    if (apart)
                    {
                        continue;
                    }
                    ContactPoint contact = new ContactPoint();
                    for (int k = 0; k < 3; k++)
                    {
                        Vector3 point = contact.m_point;
                        point[k] = (Mathf.Max(aMin[k], bMin[k]) + Mathf.Min(aMax[k], bMax[k])) * 0.5f;
                        contact.m_point = point;
                    }
                    if (!trigger)
                    {
                        Vector3 normal = Vector3.zero;
                        normal[axis] = (aMin[axis] + aMax[axis]) >= (bMin[axis] + bMax[axis]) ? 1f : -1f;
                        // The whole overlap goes to this one body, with no part for mass, bounce
                        // or friction, unlike Unity's solver, which shares the push between two
                        // moving bodies by their masses.
                        body.position += normal * overlap[axis];
                        float into = Vector3.Dot(body.velocity, normal);
                        if (into < 0f)
                        {
                            body.velocity -= normal * into;
                        }
                        contact.m_normal = normal;
                    }
                    if (pairs.Add(pairKey(a, b)))
                    {
                        touches.Add(new KeyValuePair<Collider, Collider>(a, b));
                        contacts.Add(contact);
                    }
                }
            }

            // Only Enter and Stay messages are sent: a pair that stops touching gets no
            // OnTriggerExit or OnCollisionExit, unlike Unity.
            for (int i = 0; i < touches.Count; i++)
            {
                Collider a = touches[i].Key;
                Collider b = touches[i].Value;
                bool enter = !s_lastPairs.Contains(pairKey(a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    string message = enter ? "OnTriggerEnter" : "OnTriggerStay";
                    a.gameObject.SendMessage(message, b);
                    b.gameObject.SendMessage(message, a);
                }
                else
                {
                    string message = enter ? "OnCollisionEnter" : "OnCollisionStay";
                    ContactPoint flipped = contacts[i];
                    flipped.m_normal = -flipped.m_normal;
                    a.gameObject.SendMessage(message, collision(b.gameObject, contacts[i]));
                    b.gameObject.SendMessage(message, collision(a.gameObject, flipped));
                }
            }
            s_lastPairs = pairs;
        }

        private static string pairKey(Collider pA, Collider pB)
        {
            int a = pA.GetHashCode();
            int b = pB.GetHashCode();
            return a < b ? a + ":" + b : b + ":" + a;
        }

        private static Collision collision(GameObject pOther, ContactPoint pContact)
        {
            Collision c = new Collision();
            c.m_other = pOther;
            c.m_contacts = new ContactPoint[] { pContact };
            return c;
        }

        internal static void reset()
        {
            s_lastPairs.Clear();
        }
    }
}
