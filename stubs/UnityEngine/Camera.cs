// Stand-in for UnityEngine.Camera: a perspective or orthographic view on an 800x600 screen, looking along its
// forward axis; converts between screen and world points and casts rays. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public float depth;

        public static Camera main
        {
            get
            {
                Camera found = null;
                foreach (GameObject go in Host.AllObjects())
                {
                    Camera c = go.camera;
                    if (c != null && c.enabled && go.activeInHierarchy && go.tag == "MainCamera" && (found == null || c.depth < found.depth))
                        found = c;
                }
                return found;
            }
        }

        private float Aspect { get { return (float)Screen.width / Screen.height; } }

        // Half the view's height at distance inDepth.
        private float HalfHeight(float inDepth)
        {
            return orthographic ? orthographicSize : inDepth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 inScreen)
        {
            float h = HalfHeight(inScreen.z);
            float nx = inScreen.x / Screen.width * 2f - 1f;
            float ny = inScreen.y / Screen.height * 2f - 1f;
            Vector3 view = new Vector3(nx * h * Aspect, ny * h, inScreen.z);
            return transform.position + transform.rotation * view;
        }

        public Vector3 WorldToScreenPoint(Vector3 inWorld)
        {
            Vector3 view = Quaternion.Inverse(transform.rotation) * (inWorld - transform.position);
            float h = HalfHeight(view.z);
            if (h == 0f)
                return new Vector3(0f, 0f, view.z);
            float nx = view.x / (h * Aspect);
            float ny = view.y / h;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, view.z);
        }

        public Ray ScreenPointToRay(Vector3 inScreen)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(inScreen.x, inScreen.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(inScreen.x, inScreen.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public struct Ray
    {
        private Vector3 mOrigin;
        private Vector3 mDirection;

        public Ray(Vector3 inOrigin, Vector3 inDirection)
        {
            mOrigin = inOrigin;
            mDirection = inDirection.normalized;
        }

        public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
        public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Unity gives the transform of the Rigidbody attached to the hit collider when there is
        /// one, and the collider's own transform otherwise. This stub always gives the collider's
        /// transform, or null when no collider is set.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 inCenter, Vector3 inSize)
        {
            center = inCenter;
            size = inSize;
        }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 inPoint)
        {
            Vector3 a = min;
            Vector3 b = max;
            return inPoint.x >= a.x && inPoint.x <= b.x && inPoint.y >= a.y && inPoint.y <= b.y && inPoint.z >= a.z && inPoint.z <= b.z;
        }

        // The axis-aligned box around this local box placed by a transform.
        internal static Bounds Around(Transform inTransform, Vector3 inLocalCenter, Vector3 inLocalSize)
        {
            Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 hi = -lo;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = inLocalCenter + Vector3.Scale(inLocalSize * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = inTransform.TransformPoint(corner);
                lo = Vector3.Min(lo, w);
                hi = Vector3.Max(hi, w);
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }
}
