// Stand-in for the game engine's physics, camera and input (not the engine itself): colliders are boxes in
// world space, bodies move by velocity, gravity and drag, and nothing is pushed apart; overlaps that begin
// in a fixed step send OnCollisionEnter or OnTriggerEnter. The camera is a plain perspective one and the
// input device is set by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        protected abstract Bounds LocalBox { get; }

        public Bounds bounds { get { return Bounds.Around(transform, LocalBox.center, LocalBox.size); } }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        protected override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    /// <summary>Counts as a collider: the box around its capsule.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;

        protected override Bounds LocalBox
        {
            get { return new Bounds(center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2)); }
        }
    }

    /// <summary>Draws a unit cube scaled by its transform; the art itself is a blank placeholder.</summary>
    public class Renderer : Component
    {
        public Bounds bounds { get { return Bounds.Around(transform, Vector3.zero, Vector3.one); } }

        /// <summary>True while some active camera has the centre or a corner of the bounds on its screen.</summary>
        public bool isVisible
        {
            get
            {
                var box = bounds;
                var points = new List<Vector3> { box.center };
                for (var i = 0; i < 8; i++)
                    points.Add(box.center + Vector3.Scale(box.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                return Object.FindObjectsOfType<Camera>().Where(x => x.enabled).Any(camera => points.Select(camera.WorldToScreenPoint)
                    .Any(p => p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height));
            }
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            // Velocity changes at once here, so reading it right after the call already shows the
            // push. Unity gathers forces and applies them only in its next physics step.
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        /// <summary>Pushes away from the position, the force falling linearly to 0 at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            var distance = away.magnitude;
            if (distance > explosionRadius)
                return;
            var direction = distance > 1e-5f ? away / distance : Vector3.up;
            AddForce(direction * explosionForce * (1 - distance / explosionRadius));
        }

        internal void Integrate(float step)
        {
            if (isKinematic)
                return;
            if (useGravity)
                velocity += Physics.gravity * step;
            velocity *= Mathf.Clamp01(1 - drag * step);
            transform.position += velocity * step;
        }
    }

    public enum ConfigurableJointMotion
    {
        Locked,
        Limited,
        Free
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion = ConfigurableJointMotion.Free;
    }

    public class FixedJoint : Joint
    {
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }

        public Collider collider { get; private set; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static readonly HashSet<long> Ignored = new HashSet<long>();
        static HashSet<long> _touching = new HashSet<long>();

        static long Key(Collider a, Collider b)
        {
            int i = Math.Min(a.GetInstanceID(), b.GetInstanceID()), j = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)i << 32) | (uint)j;
        }

        internal static void Reset()
        {
            Ignored.Clear();
            _touching.Clear();
        }

        static List<Collider> LiveColliders()
        {
            return EnginePlayer.SceneObjects.Where(x => x.activeInHierarchy).SelectMany(x => x.Components).OfType<Collider>().Where(x => x.enabled).ToList();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            // A pair stays ignored until Reset clears the set. Unity's IgnoreCollision takes a
            // third argument that can undo the ignore.
            Ignored.Add(Key(collider1, collider2));
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return LiveColliders().Where(x => (x.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var collider in LiveColliders())
            {
                var box = collider.bounds;
                float enter = float.MinValue, exit = maxDistance;
                for (var axis = 0; axis < 3; axis++)
                {
                    float origin = Axis(ray.origin, axis), direction = Axis(ray.direction, axis);
                    float low = Axis(box.min, axis), high = Axis(box.max, axis);
                    if (Math.Abs(direction) < 1e-8f)
                    {
                        if (origin < low || origin > high)
                            exit = float.MinValue;
                        continue;
                    }
                    float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // A ray that starts inside a collider does not hit it.
                if (enter >= 0 && enter <= exit && enter < hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = collider };
            }
            return (object)hitInfo.collider != null;
        }

        internal static void Step(float step)
        {
            foreach (var body in EnginePlayer.SceneObjects.Where(x => x.activeInHierarchy).SelectMany(x => x.Components).OfType<Rigidbody>())
                body.Integrate(step);

            var colliders = LiveColliders();
            var boxes = colliders.Select(x => x.bounds).ToArray();
            var bodies = colliders.Select(x => x is CharacterController || x.attachedRigidbody != null).ToArray();
            var touching = new HashSet<long>();
            var started = new List<Collider[]>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    if (!bodies[i] && !bodies[j] || colliders[i].gameObject == colliders[j].gameObject || !boxes[i].Intersects(boxes[j]))
                        continue;
                    var key = Key(colliders[i], colliders[j]);
                    if (Ignored.Contains(key))
                        continue;
                    touching.Add(key);
                    if (!_touching.Contains(key))
                        started.Add(new[] { colliders[i], colliders[j] });
                }
            }
            _touching = touching;

            foreach (var pair in started)
            {
                var trigger = pair[0].isTrigger || pair[1].isTrigger;
                for (var side = 0; side < 2; side++)
                {
                    Collider self = pair[side], other = pair[1 - side];
                    if (self.IsDestroyed || other.IsDestroyed)
                        continue;
                    object argument = trigger ? (object)other : new Collision(other);
                    var message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    EnginePlayer.SendToObject(self.gameObject, message, argument);
                    var body = self.attachedRigidbody;
                    if (body != null && body.gameObject != self.gameObject)
                        EnginePlayer.SendToObject(body.gameObject, message, argument);
                }
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            // Takes the first enabled camera found. Unity returns the first enabled camera tagged
            // MainCamera, so an untagged camera can be main here but not there.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(x => x.enabled); }
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return Screen.width / (float)Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var x = (2 * position.x / Screen.width - 1) * TanHalfFov * Aspect;
            var y = (2 * position.y / Screen.height - 1) * TanHalfFov;
            // The ray starts at the camera's position, while Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * TanHalfFov * Aspect) + 1) / 2 * Screen.width,
                (local.y / (local.z * TanHalfFov) + 1) / 2 * Screen.height, local.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and 160 dpi unless the host changes them; Unity reads the real
        /// display.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160;
    }

    /// <summary>The input device: the host sets the held buttons, the mouse position and the touches.</summary>
    public static class Input
    {
        public static readonly HashSet<string> HeldButtons = new HashSet<string>();
        public static Vector3 mousePosition;
        public static int touchCount;

        /// <summary>
        /// Any name the host holds counts here. Unity throws an ArgumentException for a button name
        /// that the input manager does not define.
        /// </summary>
        public static bool GetButton(string buttonName) { return HeldButtons.Contains(buttonName); }
    }
}
