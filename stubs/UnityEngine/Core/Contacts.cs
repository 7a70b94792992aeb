// Stand-in for the physics engine's contacts: once a frame, two colliders whose bounds meet, one of them on a Rigidbody, get OnCollisionEnter.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Contacts
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Check()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider col && !col.destroyed && col.enabled && !col.isTrigger) colliders.Add(col);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = Body(a), rb = Body(b);
                    if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        /// <summary>The Rigidbody the collider moves with: on its own object or a parent.</summary>
        static Rigidbody Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponentNoAdd(typeof(Rigidbody)) is Rigidbody r) return r;
            }
            return null;
        }

        /// <summary>The scripts on the collider's object, and on its Rigidbody's object, hear of the other collider.</summary>
        static void Enter(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed) return;
            Collision collision = new Collision { collider = other };
            Runtime.SendMessage(self.gameObject, "OnCollisionEnter", collision, true, false);
            Rigidbody body = Body(self);
            if (body != null && body.gameObject != self.gameObject) Runtime.SendMessage(body.gameObject, "OnCollisionEnter", collision, true, false);
        }
    }
}
