// Stand-in for the Unity engine (UnityEngine), not Unity itself. Physics is not rebuilt: a body moves
// by its velocity and slows by its drag, nothing collides by itself (the host reports contacts), and
// rays and sphere sweeps are tested against the active sphere and box colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float mass = 1;
        Vector3 m_force;

        /// <summary>Changes the velocity on the next fixed step.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            m_force += force;
        }

        internal void Step(float dt)
        {
            velocity += m_force / mass * dt;
            m_force = Vector3.zero;
            transform.position += velocity * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
        }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 impactForceSum;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) { return Array.IndexOf(Engine.Layers, layerName); }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            // The mask ~0 tests every layer, whereas Unity's default mask leaves out the Ignore
            // Raycast layer.
            return First(Cast(ray, 0, distance, ~0), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return First(Cast(ray, radius, distance, layerMask), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask)
        {
            return Cast(ray, radius, distance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius)
        {
            // The mask ~0 tests every layer, whereas Unity's default mask leaves out the Ignore
            // Raycast layer.
            return Cast(ray, radius, float.PositiveInfinity, ~0);
        }

        static bool First(RaycastHit[] hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        // A collider that already holds the sweep's start is not hit, as in Unity 4.
        static RaycastHit[] Cast(Ray ray, float radius, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.Live())
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.components.OfType<Collider>())
                {
                    RaycastHit hit;
                    bool found = c is SphereCollider
                        ? HitSphere(ray, radius, (SphereCollider)c, out hit)
                        : HitBox(ray, radius, (BoxCollider)c, out hit);
                    if (found && hit.distance <= distance) hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool HitSphere(Ray ray, float radius, SphereCollider sphere, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = sphere };
            Vector3 centre = sphere.transform.position;
            float reach = sphere.radius + radius;
            Vector3 offset = ray.origin - centre;
            float b = Vector3.Dot(offset, ray.direction);
            float c = Vector3.Dot(offset, offset) - reach * reach;
            float disc = b * b - c;
            if (c <= 0 || disc < 0) return false;
            hit.distance = -b - (float)Math.Sqrt(disc);
            if (hit.distance < 0) return false;
            hit.normal = (ray.origin + ray.direction * hit.distance - centre).normalized;
            hit.point = centre + hit.normal * sphere.radius;
            return true;
        }

        /// <summary>
        /// The box is taken as aligned with the world axes, ignoring the transform's rotation and
        /// scale, both of which Unity applies to a box collider.
        /// </summary>
        static bool HitBox(Ray ray, float radius, BoxCollider box, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = box };
            Vector3 centre = box.transform.position;
            Vector3 half = box.size / 2 + new Vector3(radius, radius, radius);
            float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
            int axis = 0;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i] - centre[i], d = ray.direction[i], h = half[i];
                if (Math.Abs(o) > h) inside = false;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > h) return false;
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); axis = i; }
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            if (inside || enter > leave || enter < 0) return false;
            float[] n = new float[3];
            n[axis] = ray.direction[axis] > 0 ? -1 : 1;
            hit.normal = new Vector3(n[0], n[1], n[2]);
            hit.distance = enter;
            hit.point = ray.origin + ray.direction * enter - hit.normal * radius;
            return true;
        }
    }
}
