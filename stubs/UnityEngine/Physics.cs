// Stand-in for Unity: colliders as boxes in the world, rays and sphere queries against them, and an
// orthographic camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        private int boundsVersion = -1;
        private Bounds worldBounds;

        internal virtual Bounds LocalBounds { get { return new Bounds(); } }

        /// <summary>
        /// The world box around the local bounds, as the object is placed, turned and scaled.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (boundsVersion == Transform.version)
                    return worldBounds;

                Bounds local = LocalBounds;
                Matrix4x4 matrix = transform.localToWorldMatrix;
                worldBounds = new Bounds { min = matrix.MultiplyPoint3x4(local.min), max = matrix.MultiplyPoint3x4(local.min) };
                for (int corner = 1; corner < 8; corner++)
                {
                    worldBounds.Encapsulate(matrix.MultiplyPoint3x4(new Vector3(
                        (corner & 1) == 0 ? local.min.x : local.max.x,
                        (corner & 2) == 0 ? local.min.y : local.max.y,
                        (corner & 4) == 0 ? local.min.z : local.max.z)));
                }
                boundsVersion = Transform.version;
                return worldBounds;
            }
        }

        internal bool Hittable(int layerMask)
        {
            return enabled && !destroyed && gameObject.IsLive && gameObject.activeInHierarchy && (layerMask & (1 << gameObject.layer)) != 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds
        {
            get { return new Bounds { min = center - size / 2, max = center + size / 2 }; }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>
        /// A MeshCollider here is hit and touched as the box around its mesh's vertices, where
        /// Unity tests against the mesh's own triangles.
        /// </summary>
        internal override Bounds LocalBounds
        {
            get { return sharedMesh == null ? new Bounds() : sharedMesh.bounds; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>
        /// The nearest collider the ray enters; one it starts inside is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool hit = false;

            foreach (Collider collider in Engine.colliders)
            {
                float distance;
                // Each collider is tested as its axis-aligned world box, so a turned BoxCollider
                // can be hit by a ray that passes its corner, where Unity tests the turned box
                // itself and misses.
                if (collider.Hittable(layerMask) && Enters(ray, collider.bounds, out distance) && distance <= nearest)
                {
                    nearest = distance;
                    hit = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = collider };
                }
            }

            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (Collider collider in Engine.colliders)
            {
                // Sphere queries test the same axis-aligned world box, so a sphere near a turned
                // BoxCollider's corner can report an overlap that Unity would not.
                if (collider.Hittable(layerMask) && Touches(position, radius, collider.bounds))
                    found.Add(collider);
            }
            return found.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider collider in Engine.colliders)
            {
                if (collider.Hittable(layerMask) && Touches(position, radius, collider.bounds))
                    return true;
            }
            return false;
        }

        private static bool Touches(Vector3 position, float radius, Bounds box)
        {
            float dx = Math.Max(box.min.x - position.x, Math.Max(0, position.x - box.max.x));
            float dy = Math.Max(box.min.y - position.y, Math.Max(0, position.y - box.max.y));
            float dz = Math.Max(box.min.z - position.z, Math.Max(0, position.z - box.max.z));
            return dx * dx + dy * dy + dz * dz <= radius * radius;
        }

        private static bool Enters(Ray ray, Bounds box, out float distance)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            distance = 0;

            for (int axis = 0; axis < 3; axis++)
            {
                float origin = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                float direction = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                float min = axis == 0 ? box.min.x : axis == 1 ? box.min.y : box.min.z;
                float max = axis == 0 ? box.max.x : axis == 1 ? box.max.y : box.max.z;

                if (Math.Abs(direction) < 1e-8f)
                {
                    if (origin < min || origin > max)
                        return false;
                    continue;
                }

                float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }

            distance = enter;
            return enter >= 0 && enter <= exit;
        }
    }

    /// <summary>
    /// An orthographic camera; rays start at the near plane, which may lie behind the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        private static Camera mainCamera;

        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// The enabled camera on the active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (mainCamera != null && mainCamera.Usable)
                    return mainCamera;

                mainCamera = null;
                foreach (GameObject go in Engine.objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.Usable)
                        return mainCamera = camera;
                }
                return null;
            }
        }

        private bool Usable
        {
            get { return enabled && gameObject.IsLive && gameObject.activeInHierarchy && gameObject.tag == "MainCamera"; }
        }

        private Vector3 PlaneOffset(Vector3 screenPosition)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return transform.right * ((screenPosition.x / Screen.width - 0.5f) * 2 * halfWidth)
                + transform.up * ((screenPosition.y / Screen.height - 0.5f) * 2 * halfHeight);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + PlaneOffset(position) + transform.forward * nearClipPlane, transform.forward);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + PlaneOffset(position) + transform.forward * position.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(
                Vector3.Dot(offset, transform.right) / (2 * orthographicSize * aspect) + 0.5f,
                Vector3.Dot(offset, transform.up) / (2 * orthographicSize) + 0.5f,
                Vector3.Dot(offset, transform.forward));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }
}
