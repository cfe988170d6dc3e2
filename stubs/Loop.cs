// Stand-in for the Unity engine's time, input, application, scenes and physics bodies, not the
// engine's code.
using System;
using System.Collections.Generic;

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

    public static class PlayerLoop
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => 0.02f * timeScale;
        public static float unscaledDeltaTime => 0.02f;
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
        public static Vector3 mousePosition;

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
        internal Vector3 force, torque;

        public void AddTorque(Vector3 torque) => this.torque += torque;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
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

        public static int sceneCountInBuildSettings => buildSettings.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int sceneBuildIndex)
        {
        }
    }
}
