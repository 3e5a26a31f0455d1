// Stand-in for UnityEngine.Physics and the colliders: box colliders tested against rays. No simulation.
namespace UnityEngine
{
    /// <summary>
    /// Casts rays against each active GameObject's single collider, which is treated as a box in
    /// its transform's own space.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray inRay, out RaycastHit outHit, float inDistance)
        {
            // A mask of -1 also includes the Ignore Raycast layer, which Unity's default raycast
            // mask leaves out.
            return Raycast(inRay, out outHit, inDistance, -1);
        }

        // The nearest enabled collider of an active object on a layer of inLayerMask.
        public static bool Raycast(Ray inRay, out RaycastHit outHit, float inDistance, int inLayerMask)
        {
            outHit = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Host.AllObjects())
            {
                Collider c = go.collider;
                RaycastHit hit;
                if (c == null || !go.activeInHierarchy || (inLayerMask & (1 << go.layer)) == 0)
                    continue;
                if (c.Raycast(inRay, out hit, inDistance) && (!found || hit.distance < outHit.distance))
                {
                    outHit = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 inOrigin, Vector3 inDirection, out RaycastHit outHit, float inDistance)
        {
            return Raycast(new Ray(inOrigin, inDirection), out outHit, inDistance);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Bounds bounds { get { Bounds b = LocalBox(); return Bounds.Around(transform, b.center, b.size); } }

        internal virtual Bounds LocalBox()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        // The ray against this collider's box, in the box's own space (so rotation and scale count).
        public bool Raycast(Ray inRay, out RaycastHit outHit, float inDistance)
        {
            outHit = new RaycastHit();
            if (!enabled)
                return false;
            Bounds box = LocalBox();
            Vector3 o = transform.InverseTransformPoint(inRay.origin);
            Vector3 d = transform.InverseTransformPoint(inRay.origin + inRay.direction) - o;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = box.min[i];
                float hi = box.max[i];
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo || o[i] > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i];
                float t2 = (hi - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Mathf.Min(tMax, t2);
            }
            if (tMin > tMax || tMax < 0f)
                return false;
            // A ray that starts inside the box hits it here at its exit point, whereas Unity's
            // raycast does not report colliders that the ray starts inside.
            float t = tMin >= 0f ? tMin : tMax;
            Vector3 world = transform.TransformPoint(o + d * t);
            float distance = Vector3.Distance(inRay.origin, world);
            if (distance > inDistance)
                return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            outHit.point = world;
            outHit.normal = transform.TransformDirection(n).normalized;
            outHit.distance = distance;
            outHit.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox()
        {
            return new Bounds(center, size);
        }
    }
}
