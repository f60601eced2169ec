// Stand-in for the Unity engine: the components that the scripts use, with no physics, rendering or sound.
// Colliders are spheres for Physics.Raycast; each component's ToString shows its state for the host to print.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
        public override string ToString() => $"{GetType().Name} r {radius}" + (enabled ? "" : " (disabled)");
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;
        public override string ToString() => base.ToString() + (isGrounded ? " grounded" : " in the air");
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        // The nearest enabled collider met within maxDistance; one whose sphere holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var unit = direction * (1 / Vector3.Distance(direction, default));
            foreach (var c in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled))
            {
                var toCentre = c.transform.position - origin;
                float along = toCentre.x * unit.x + toCentre.y * unit.y + toCentre.z * unit.z;
                float centre = Vector3.Distance(c.transform.position, origin), aside = centre * centre - along * along;
                if (centre <= c.radius || along < 0 || aside > c.radius * c.radius) continue;
                float distance = along - (float)Math.Sqrt(c.radius * c.radius - aside);
                if (distance <= maxDistance) { maxDistance = distance; hitInfo.collider = c; }
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// The screen point is ignored: the ray always starts at the camera and runs along its
        /// forward. Unity casts through the given point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.forward);
    }

    public class Rigidbody : Component
    {
        public Vector3 force;
        /// <summary>
        /// Only adds up the force for inspection; unlike in Unity, the body never moves.
        /// </summary>
        public void AddForce(Vector3 force) => this.force += force;
        public override string ToString() => "Rigidbody force " + force;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        public override string ToString() => "Animator " + string.Join(", ", bools.Select(b => $"{b.Key}={b.Value}"));
    }

    public class Light : Behaviour
    {
        public override string ToString() => "Light " + (enabled ? "on" : "off");
    }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
        public override string ToString() => $"Renderer {material}" + (enabled ? "" : " (hidden)");
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip, lastOneShot;
        public bool isPlaying;
        /// <summary>
        /// Only sets the flag, which stays on until Stop; in Unity, isPlaying turns false when the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public override string ToString() => $"AudioSource {clip} {(isPlaying ? "playing" : "stopped")}, last one-shot {lastOneShot}";
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public override string ToString() => "Image " + color;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public override string ToString() => $"Text \"{text}\"";
    }
}
