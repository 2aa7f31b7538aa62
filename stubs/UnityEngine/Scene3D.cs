// Stand-in for UnityEngine's rendering and physics: Camera, renderers, Material, Sprite, Texture, Rigidbody (a thrown die turns at random and falls asleep), colliders, Animation and ParticleSystem.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (var c in go.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
        float Scale(float depth) => 2f * depth * (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float s = Scale(p.z);
            return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) * s, (p.y - Screen.height / 2f) * s, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float s = Scale(l.z);
            return new Vector3(l.x / s + Screen.width / 2f, l.y / s + Screen.height / 2f, l.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)), transform.rotation * Vector3.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; floats = new Dictionary<string, float>(source.floats); colors = new Dictionary<string, Color>(source.colors); }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        Material shared;
        [System.NonSerialized] bool instanced;
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
        public Material material
        {
            get { if (!instanced && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; instanced = true; } return shared; }
            set { shared = value; instanced = false; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float drag, angularDrag = 0.05f;
        public bool isKinematic;
        float sleepAt = -1f;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Throw();
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => Throw();
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => Throw();
        /// <summary>
        /// Force, torque, position and mode are all ignored, and no physics runs in this stub. Any
        /// push only sets a random rotation and marks the body to fall asleep one second later.
        /// </summary>
        void Throw()
        {
            if (isKinematic) return;
            transform.rotation = Random.rotation;
            sleepAt = Time.time + 1f;
        }
        /// <summary>
        /// A body that was never pushed counts as sleeping from the start.
        /// </summary>
        public bool IsSleeping() => isKinematic || sleepAt < 0f || Time.time >= sleepAt;
    }

    public class Collider : Component { public bool enabled = true, isTrigger; }
    public class BoxCollider : Collider { }
    public class Collider2D : Component { public bool enabled = true, isTrigger; }
    public class BoxCollider2D : Collider2D { }
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public GameObject gameObject => collider?.gameObject;
    }

    public class Animation : Behaviour
    {
        public readonly List<string> played = new List<string>();
        public bool isPlaying;
        /// <summary>
        /// Nothing is animated here; the name is recorded and true is returned even for a clip that
        /// does not exist, while Unity returns false then.
        /// </summary>
        public bool Play(string animation) { played.Add(animation); isPlaying = true; return true; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        [System.NonSerialized] float startedAt = Time.time;
        /// <summary>
        /// Plays from creation for duration seconds and then stops, with no looping, unlike Unity's
        /// looping default.
        /// </summary>
        public bool isPlaying => startedAt >= 0f && Time.time - startedAt < duration;
        public bool IsAlive() => isPlaying;
        public void Play() => startedAt = Time.time;
        public void Stop() => startedAt = -1f;
    }
}
