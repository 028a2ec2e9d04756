// Stand-in for the Unity engine: UnityEvent and its listeners, run-time listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Empty here; Unity's base also holds the listeners set in the inspector and calls them on
    /// Invoke.
    /// </summary>
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c == call);

        public void Invoke() {
            foreach (var call in calls.ToArray()) {
                call();
            }
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase {
        private readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => calls.RemoveAll(c => c == call);

        public void Invoke(T0 arg0, T1 arg1) {
            foreach (var call in calls.ToArray()) {
                call(arg0, arg1);
            }
        }
    }
}
