using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalreRo.Utils
{
    /// <summary>
    /// Holds handlers through weak references to their targets so subscribing does not keep the
    /// subscriber alive.
    /// </summary>
    public class AxWeakEvent<T> where T : EventArgs
    {
        private readonly List<EventInfo> _EventInfos = new List<EventInfo>();

        public void Add(Delegate del)
        {
            // The same delegate added twice is stored twice and will be invoked twice.
            _EventInfos.Add(new EventInfo(del));
        }

        public void Remove(Delegate del)
        {
            // also remove all dead entries
            foreach (EventInfo eventInfo in _EventInfos.ToList())
            {
                // Removes every entry equal to del, not only the first.
                if ((eventInfo.Target == null && !eventInfo.IsStatic) || eventInfo.Equals(del))
                    _EventInfos.Remove(eventInfo);
            }
        }

        public void Invoke(object sender, T args)
        {
            // Iterates a copy so entries can be removed during the loop.
            foreach (EventInfo eventInfo in _EventInfos.ToList())
            {
                // A handler whose target was collected is dropped instead of being called; the
                // target is read once, so it cannot be collected between the check and the call.
                var target = eventInfo.Target;
                if (target == null && !eventInfo.IsStatic)
                    _EventInfos.Remove(eventInfo);
                else
                    eventInfo.Invoke(target, sender, args);
            }
        }

        /// <summary>
        /// Can stay true while all remaining targets are already collected, until the next Invoke
        /// or Remove prunes them.
        /// </summary>
        public bool IsHandled { get => _EventInfos.Count > 0; }

        private class EventInfo
        {
            private WeakReference TargetWeakRef { get; set; }
            private MethodInfo Method { get; set; }

            public EventInfo(Delegate del)
            {
                // A static handler has a null target and is never dead.
                TargetWeakRef = new WeakReference(del.Target);
                Method = del.GetMethodInfo();
            }

            public object Target { get => TargetWeakRef.Target; }

            public bool IsStatic { get => Method.IsStatic; }

            public void Invoke(object target, object sender, T args)
            {
                Method.Invoke(target, new object[] { sender, args });
            }

            public bool Equals(Delegate other) => Target == other.Target && Method == other.GetMethodInfo();
        }
    }
}
