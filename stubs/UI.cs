// Stand-in for the Unity engine: uGUI's Text and Button; clicks come from StandIn's frame.
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }

    public class Button : MonoBehaviour {
        public UnityEvent onClick;
    }
}
