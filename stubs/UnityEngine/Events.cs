// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, whose listeners on objects Instantiate copies are re-pointed to the copies.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy(Dictionary<Object, Object> map);
    }

    // The listeners of an event. A copy made by Instantiate calls the copies of the listeners' targets, as Unity re-points persistent calls.
    public abstract class UnityEventBase<D> : UnityEventBase where D : Delegate
    {
        internal List<D> calls = new List<D>();
        public void AddListener(D call) => calls.Add(call);
        public void RemoveListener(D call) => calls.Remove(call);
        internal override UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase<D>)MemberwiseClone();
            e.calls = calls.ConvertAll(c => c.Target is Object o && map.TryGetValue(o, out var n) ? (D)Delegate.CreateDelegate(typeof(D), n, c.Method) : c);
            return e;
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}
