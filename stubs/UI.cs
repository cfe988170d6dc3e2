// Stand-in for the Unity engine's events and UI, not the engine's code.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event System.Action calls;

        public void AddListener(System.Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Events.UnityEvent onClick;
    }

    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(0.196f, 0.196f, 0.196f);
    }
}
