// Stand-in for Unity's engine modules (physics, animation, camera, audio, particles, renderers and
// gizmos), which can't be had here: colliders are axis-aligned boxes, the animator plays the
// states its controller lists, sound and rendering only record or do nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    /// <summary>A box around the transform's position, its size the transform's scale.</summary>
    public class Collider : Behaviour
    {
        /// <summary>
        /// Every collider, MeshCollider included, is an axis-aligned box that ignores the
        /// transform's rotation; Unity uses each collider's own shape, turned with its transform.
        /// </summary>
        internal virtual Vector3 center => transform.position;
        internal virtual Vector3 size => transform.lossyScale;
        internal bool Contains(Vector3 p) => Enumerable.Range(0, 3).All(i => Math.Abs(Get(p, i) - Get(center, i)) <= Get(size, i) / 2 + 1e-4f);
        internal Vector3 Closest(Vector3 p) => new Vector3(
            Math.Clamp(p.x, center.x - size.x / 2, center.x + size.x / 2),
            Math.Clamp(p.y, center.y - size.y / 2, center.y + size.y / 2),
            Math.Clamp(p.z, center.z - size.z / 2, center.z + size.z / 2));
        internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    /// <summary>A capsule-sized box on the transform's feet; moves stand on the ground plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded;
        internal override Vector3 center => transform.position + Vector3.up;
        internal override Vector3 size => new Vector3(1, 2, 1);

        /// <summary>
        /// Only lifts the feet back to y = 0 and sets isGrounded, passing through every collider;
        /// Unity's Move stops at colliders and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled)
                return;
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 1e-4f;
            transform.position = new Vector3(p.x, Math.Max(p.y, 0), p.z);
        }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Colliders(layerMask))
            {
                if (c.Contains(ray.origin))
                    continue;
                // Slab test: the ray enters the box at the largest of its three entry distances.
                float enter = 0, exit = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    float o = Collider.Get(ray.origin, i), d = Collider.Get(ray.direction, i);
                    float lo = Collider.Get(c.center, i) - Collider.Get(c.size, i) / 2, hi = lo + Collider.Get(c.size, i);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi)
                            exit = -1;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        axis = i;
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (axis < 0 || enter > exit || enter > maxDistance || enter >= hitInfo.distance)
                    continue;
                float s = -Math.Sign(Collider.Get(ray.direction, axis));
                hitInfo = new RaycastHit
                {
                    collider = c,
                    distance = enter,
                    point = ray.GetPoint(enter),
                    normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0),
                };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Every box within radius of the segment that the sphere sweeps.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask = -1)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                // The distance to a box along a segment is convex, so a ternary search finds its least.
                float lo = 0, hi = maxDistance;
                float dist(float t) => Vector3.Distance(ray.GetPoint(t), c.Closest(ray.GetPoint(t)));
                for (int i = 0; i < 40; i++)
                {
                    float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
                    if (dist(a) <= dist(b))
                        hi = b;
                    else
                        lo = a;
                }
                if (dist(lo) <= radius)
                    hits.Add(new RaycastHit { collider = c, distance = lo, point = c.Closest(ray.GetPoint(lo)), normal = -ray.direction });
            }
            return hits.ToArray();
        }

        /// <summary>
        /// Empty, as every query here reads transforms directly; Unity pushes pending Transform
        /// changes into its physics scene.
        /// </summary>
        public static void SyncTransforms() { }
    }

    /// <summary>
    /// No simulation: a body here neither falls nor moves under forces, unlike Unity's.
    /// </summary>
    public class Rigidbody : Component { }
    public class MeshRenderer : Component { }
    public class MeshFilter : Component { }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing, where Unity draws in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 60 degrees; Unity's fieldOfView is a settable property with 60 as its default.
        /// </summary>
        const float fieldOfView = 60;
        /// <summary>
        /// Disabled cameras are not skipped, while Unity's Camera.main needs an enabled one.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * tan, 1);
            // The ray starts at the camera position, where Unity's starts on the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played, in order, for the host to read.</summary>
        public static List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Plays nothing; the clip is only recorded in played.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played.Add(clip);
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        List<(GameObject other, ParticleCollisionEvent e)> collisions = new List<(GameObject, ParticleCollisionEvent)>();

        public void Stop() => isPlaying = false;

        /// <summary>The host reports a particle of this system hitting other: recorded and sent as OnParticleCollision.</summary>
        public void Collide(GameObject other)
        {
            collisions.Add((other, new ParticleCollisionEvent { colliderComponent = (Component)other.GetComponent<Collider>() ?? other.transform }));
            Engine.Send(gameObject, "OnParticleCollision", other);
        }

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(collisions.Where(c => c.other == go).Select(c => c.e));
            // Reading drops the events for go, so a second call gets none; Unity returns the
            // frame's events on each call.
            collisions.RemoveAll(c => c.other == go);
            return collisionEvents.Count;
        }
    }

    public class AnimationEvent { }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        public bool IsName(string name) => this.name == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A state of the placeholder controller: an optional bool enters it from its layer's first state.</summary>
    public class AnimatorState
    {
        public string name, enterBool;
        public int layer;
        public float length = 1;
        public (float time, string method)[] events = new (float, string)[0];
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController(RuntimeAnimatorController controller) => states = controller.states;
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Weights are stored and read back but never change how states play, unlike Unity's layer
        /// blending.
        /// </summary>
        Dictionary<int, float> weights = new Dictionary<int, float> { [0] = 1 };
        Dictionary<int, (AnimatorState state, float time)> current = new Dictionary<int, (AnimatorState, float)>();

        /// <summary>Another controller of the same base keeps the states playing.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                if (controller?.states != value?.states)
                    current.Clear();
                controller = value;
            }
        }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetLayerWeight(int layerIndex, float weight) => weights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => weights.TryGetValue(layerIndex, out float v) ? v : 0;

        /// <summary>
        /// Jumps to the state at once, ignoring the duration; Unity blends over
        /// fixedTransitionDuration seconds.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            AnimatorState s = controller?.states.FirstOrDefault(x => x.name == stateName);
            if (s != null)
                Enter(s);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            Current(layerIndex) is var c && c.state != null ? new AnimatorStateInfo { name = c.state.name, normalizedTime = c.time } : default;

        (AnimatorState state, float time) Current(int layer)
        {
            if (!current.ContainsKey(layer) && controller?.states.FirstOrDefault(s => s.layer == layer) is AnimatorState first)
                current[layer] = (first, 0);
            return current.TryGetValue(layer, out var c) ? c : (null, 0);
        }

        void Enter(AnimatorState s)
        {
            current[s.layer] = (s, 0);
            foreach (StateMachineBehaviour b in s.behaviours)
                b.OnStateEnter(this, GetCurrentAnimatorStateInfo(s.layer), s.layer);
        }

        internal void Tick(float dt)
        {
            if (controller == null)
                return;
            foreach (int layer in controller.states.Select(s => s.layer).Distinct().ToList())
            {
                var (state, time) = Current(layer);
                AnimatorState first = controller.states.First(s => s.layer == layer);
                AnimatorState entered = controller.states.FirstOrDefault(s => s.layer == layer && s.enterBool != null && GetBool(s.enterBool));
                if (state == first && entered != null && entered != first)
                {
                    Enter(entered);
                    continue;
                }
                float now = time + dt / state.length;
                current[layer] = (state, now);
                foreach (var e in state.events.Where(e => e.time > time && e.time <= now))
                    Engine.Send(gameObject, e.method, new AnimationEvent());
                if (now >= 1 && current[layer].state == state)
                    Enter(first);
            }
        }
    }
}
