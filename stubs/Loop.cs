// Stand-in for the Unity engine's time, input, application, scenes and physics bodies, not the
// engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space, P, R, Escape
    }

    public enum RuntimePlatform
    {
        WindowsPlayer, OSXPlayer, LinuxPlayer
    }

    public enum ForceMode
    {
        Force, Impulse
    }

    /// <summary>
    /// The engine's frame, which the host calls once a frame: Start, Update, then FixedUpdate and one
    /// physics step while time runs, then a scene load asked for during the frame.
    /// </summary>
    public static class PlayerLoop
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => b.started))
                Call(behaviour, "Update");
            // FixedUpdate and one physics step run exactly once per frame while timeScale is above
            // zero. Unity instead runs them as many times as fixed steps have elapsed in scaled
            // time.
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => b.started))
                    Call(behaviour, "FixedUpdate");
                foreach (Rigidbody body in Active<Rigidbody>())
                    Step(body);
            }
            if (SceneManager.pending is int index)
            {
                foreach (GameObject g in objects)
                    g.components.Append<Object>(g).ToList().ForEach(o => o.destroyed = true);
                objects.Clear();
                touching.Clear();
                SceneManager.Build(index);
            }
        }

        static IEnumerable<T> Active<T>() => objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());

        static void Call(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, message, argument);
        }

        static void Step(Rigidbody body)
        {
            const float dt = 0.02f;
            (Vector3 force, Vector3 torque) = (body.force, body.torque);
            body.force = body.torque = Vector3.zero;
            if (body.isKinematic)
                return;
            body.velocity += (new Vector3(0, -9.81f, 0) + force) * dt;
            body.angularVelocity = (body.angularVelocity + torque * dt) * (1 - dt * body.angularDrag);
            body.transform.position += body.velocity * dt;
            float angle = body.angularVelocity.magnitude * dt;
            if (angle > 0)
                body.transform.rotation = Quaternion.From(N.Quaternion.CreateFromAxisAngle(body.angularVelocity.normalized.Num, angle) * body.transform.rotation.q);
            Collider own = body.GetComponent<Collider>();
            if (own)
                Collide(body, own);
        }

        /// <summary>
        /// Axis-aligned boxes: a new overlap sends trigger messages to both sides, or pushes the body
        /// out of a solid box and sends it the collision.
        /// </summary>
        static void Collide(Rigidbody body, Collider own)
        {
            foreach (Collider other in Active<Collider>().Where(c => c != own))
            {
                // Rotation is ignored, so boxes stay aligned to the world axes. Unity's box
                // colliders turn with their object.
                Vector3 d = own.transform.position - other.transform.position, half = (own.size + other.size) / 2;
                Vector3 depth = new Vector3(half.x - Math.Abs(d.x), half.y - Math.Abs(d.y), half.z - Math.Abs(d.z));
                if (depth.x < -0.01f || depth.y < -0.01f || depth.z < -0.01f)
                {
                    touching.Remove((own, other));
                    continue;
                }
                bool enter = touching.Add((own, other));
                if (own.isTrigger || other.isTrigger)
                {
                    if (enter)
                    {
                        Send(own.gameObject, "OnTriggerEnter", other);
                        Send(other.gameObject, "OnTriggerEnter", own);
                    }
                    continue;
                }
                Vector3 normal = depth.x < depth.y && depth.x < depth.z ? new Vector3(Math.Sign(d.x), 0, 0) : depth.y < depth.z ? new Vector3(0, Math.Sign(d.y), 0) : new Vector3(0, 0, Math.Sign(d.z));
                body.transform.position += normal * Math.Max(0, Vector3.Dot(depth, Vector3.Scale(normal, normal)));
                body.velocity -= normal * Math.Min(0, Vector3.Dot(body.velocity, normal));
                if (enter)
                    Send(own.gameObject, "OnCollisionEnter", new Collision { contact = new ContactPoint { normal = normal } });
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Every frame counts as 0.02 s times timeScale, whatever real time passed. Unity's
        /// deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
        public static float unscaledDeltaTime => 0.02f;
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Set by the host once a frame: the keys, buttons and mouse buttons held in it.
        /// </summary>
        public static void Hold(IEnumerable<string> names) => (last, held) = (held, new HashSet<string>(names));

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => Down(key.ToString());
        public static bool GetKeyUp(KeyCode key) => last.Contains(key.ToString()) && !held.Contains(key.ToString());
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Down(buttonName);
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => Down("Mouse" + button);
        static bool Down(string name) => held.Contains(name) && !last.Contains(name);
    }

    public static class Application
    {
        public static bool hasQuit;

        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static void Quit() => hasQuit = true;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
        public float angularDrag = 0.05f;
        internal Vector3 force, torque;

        public void AddTorque(Vector3 torque) => this.torque += torque;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Neither mode uses a mass: Force is stored and applied as acceleration in the next
            // step, and Impulse changes velocity at once. Unity divides both by the body's mass.
            if (mode == ForceMode.Impulse)
                velocity += force;
            else
                this.force += force;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        internal ContactPoint contact;

        public ContactPoint GetContact(int index) => contact;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static readonly List<Action<int>> buildSettings = new List<Action<int>>();
        static int active;
        internal static int? pending;

        public static int sceneCountInBuildSettings => buildSettings.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Build(int index)
        {
            (active, pending) = (index, null);
            buildSettings[index](index);
        }
    }
}
