// Stand-in for Unity's engine, written for this project: sphere colliders, their collisions and
// ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A sphere; its radius grows with the largest world scale.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;

        public Collider collider;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> p_contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The nearest collider on the ray; one that holds the origin is skipped.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float nearest = float.MaxValue;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Vector3 offset = origin - collider.transform.position;
                float radius = collider.worldRadius;
                float c = Vector3.Dot(offset, offset) - radius * radius;
                float b = Vector3.Dot(offset, d);
                if (c <= 0 || b * b - c < 0)
                {
                    continue;
                }
                float distance = -b - (float)Math.Sqrt(b * b - c);
                if (distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.point = origin + d * distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Parts the pairs of an object that was deactivated, so that it enters again once active.
        /// </summary>
        internal static void Forget()
        {
            p_contacts.RemoveWhere(pair => !pair.Item1.gameObject.activeInHierarchy || !pair.Item2.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Sends OnCollisionEnter to both objects of each pair that began to overlap; a pair enters
        /// once until the two part.
        /// </summary>
        internal static void Step()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) < colliders[i].worldRadius + colliders[j].worldRadius)
                    {
                        contacts.Add((colliders[i], colliders[j]));
                    }
                }
            }
            (Collider, Collider)[] entered = contacts.Where(pair => !p_contacts.Contains(pair)).ToArray();
            p_contacts = contacts;
            foreach ((Collider a, Collider b) in entered)
            {
                Enter(a.gameObject, b.gameObject);
                Enter(b.gameObject, a.gameObject);
            }
        }

        static void Enter(GameObject receiver, GameObject other)
        {
            if (receiver.activeInHierarchy && other.activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in receiver.p_components.OfType<MonoBehaviour>().ToArray())
                {
                    behaviour.Send("OnCollisionEnter", new Collision { gameObject = other });
                }
            }
        }
    }
}
