// Stand-in for the Unity engine's components and services that the game calls. Nothing is drawn,
// and physics is plain: forces change velocities, nothing moves by itself, and rays meet spheres.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public enum KeyCode { Escape }

    public enum CursorLockMode { None, Locked }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Renderer : Behaviour
    {
        /// <summary>
        /// Reading material here gives the assigned object itself, unlike Unity, whose getter gives
        /// a per-renderer copy with " (Instance)" added to its name.
        /// </summary>
        public Material material;
    }

    public class SpriteRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public int particleCount;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// particleCount only grows in this stub, unlike Unity, where emitted particles die at the
        /// end of their lifetime and the count falls again.
        /// </summary>
        public void Emit(int count) => particleCount += count;
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity, angularVelocity;

        public void AddRelativeForce(Vector3 force, ForceMode mode) => velocity = velocity + transform.rotation * force;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => angularVelocity = angularVelocity + transform.rotation * torque;

        /// <summary>Pushes away from the centre, fading to nothing at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            Vector3 away = transform.position - position;
            if (away.magnitude <= radius) velocity = velocity + away.normalized * (force * (1 - away.magnitude / radius));
        }
    }

    public class Collider : Behaviour { }

    public class MeshCollider : Collider { }

    public class WheelCollider : Collider { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>Finds the nearest enabled sphere that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool hit = false;
            N.Vector3 along = direction.normalized.V;
            foreach (SphereCollider sphere in Object.FindObjectsOfType<SphereCollider>().Where(s => s.enabled))
            {
                N.Vector3 toCentre = (sphere.transform.position - origin).V;
                float closest = N.Vector3.Dot(toCentre, along);
                float halfChord = sphere.radius * sphere.radius - (toCentre.LengthSquared() - closest * closest);
                float distance = closest - MathF.Sqrt(halfChord);
                if (halfChord >= 0 && toCentre.Length() > sphere.radius && distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hit = true;
                    hitInfo.point = new Vector3(origin.V + along * distance);
                }
            }
            return hit;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>The frame's input, which the host sets before a frame and the frame clears.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<int> buttons = new HashSet<int>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector2 mouseScrollDelta { get; set; }

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressMouseButton(int button) => buttons.Add(button);
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void Clear()
        {
            axes.Clear();
            buttons.Clear();
            keys.Clear();
            mouseScrollDelta = new Vector2(0, 0);
        }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public Color color = new Color(1, 1, 1);
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
