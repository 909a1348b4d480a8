// Stand-in for the engine's physics queries (BoxCollider, Physics.Raycast, Ray, RaycastHit): axis-aligned boxes, no rotation or scale.
namespace UnityEngine
{
    public class BoxCollider : Component
    {
        /// <summary>
        /// Size in world units, centred on the transform's position.
        /// </summary>
        public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the live box collider that the ray enters first.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (GameObject obj in Engine.m_objects) {
                BoxCollider box = obj.GetComponent<BoxCollider>();
                if (!box) {
                    continue;
                }
                Vector3 c = obj.transform.position;
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                if (Slab(ray.origin.x, ray.direction.x, c.x, box.size.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, c.y, box.size.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, c.z, box.size.z, ref near, ref far)
                    && near <= far && 0.0f <= far && near < best) {
                    best = near;
                    hitInfo.transform = obj.transform;
                }
            }
            return hitInfo.transform != null;
        }

        /// <summary>
        /// Narrows the ray's entry and exit distances to one axis of the box.
        /// </summary>
        static bool Slab(float origin, float direction, float centre, float size, ref float near, ref float far)
        {
            float low = centre - size / 2.0f;
            float high = centre + size / 2.0f;
            if (direction == 0.0f) {
                return low <= origin && origin <= high;
            }
            float t1 = (low - origin) / direction;
            float t2 = (high - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return true;
        }
    }
}
