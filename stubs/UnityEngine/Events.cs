// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {

    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        // A copy made by Instantiate keeps the listeners, and those aimed at an object inside the copied
        // hierarchy are aimed at its copy (as the editor's persistent listeners are).
        internal UnityEventBase CopyFor(Dictionary<object, object> map) {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners) {
                if (d.Target != null && map.TryGetValue(d.Target, out object target))
                    copy.listeners.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else copy.listeners.Add(d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}
