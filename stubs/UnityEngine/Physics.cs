// Stand-in for the Unity engine (not Unity itself): box colliders, trigger messages and raycasts.
// A collider is the box of its object's localScale around its position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };

        internal bool Overlaps(Collider other)
        {
            float[] a = Axes(transform.position), b = Axes(other.transform.position);
            float[] sizeA = Axes(transform.localScale), sizeB = Axes(other.transform.localScale);
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(a[i] - b[i]) * 2 > Math.Abs(sizeA[i]) + Math.Abs(sizeB[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Slab test; a ray that starts inside the box does not hit it, as in Unity.</summary>
        internal bool Hit(Ray ray, out float distance)
        {
            float[] origin = Axes(ray.origin), direction = Axes(ray.direction);
            float[] centre = Axes(transform.position), size = Axes(transform.localScale);
            float enter = float.MinValue, exit = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float min = centre[i] - Math.Abs(size[i]) / 2, max = centre[i] + Math.Abs(size[i]) / 2;
                if (direction[i] == 0)
                {
                    if (origin[i] < min || origin[i] > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - origin[i]) / direction[i], t2 = (max - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            return enter >= 0 && enter <= exit;
        }
    }

    /// <summary>
    /// Only point is filled; Unity's RaycastHit also carries distance, normal and collider.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 normalisedDirection;

        public Vector3 direction
        {
            get => normalisedDirection;
            set => normalisedDirection = value.normalized;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Engine.objects.Where(o => o.live).SelectMany(o => o.components.OfType<Collider>()).ToList();

        /// <summary>The nearest hit within maxDistance on a collider whose layer is in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider collider in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                if (collider.Hit(ray, out float distance) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Sends OnTriggerEnter to both objects when a collider starts to overlap a trigger.</summary>
        internal static void Triggers()
        {
            // This stub pairs colliders without checking for a Rigidbody and only ever sends
            // OnTriggerEnter, unlike Unity, which needs a Rigidbody on one of the pair and also
            // sends OnTriggerStay and OnTriggerExit.
            List<Collider> colliders = Colliders();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if (!a.Overlaps(b))
                    {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
        }

        static void Enter(Collider to, Collider other)
        {
            if (to.gameObject.live && other.gameObject.live)
            {
                to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => s.Call("OnTriggerEnter", other));
            }
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string>();

        /// <summary>Layers are named as they are first asked for, from the first user layer (8) on.</summary>
        public static int NameToLayer(string layerName)
        {
            // A name that is not yet known is given a new layer here, whereas Unity's NameToLayer
            // returns -1 for an undefined layer.
            if (!names.Contains(layerName))
            {
                names.Add(layerName);
            }
            return 8 + names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }
}
