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
                if (eventInfo.Target == null || eventInfo.Equals(del))
                    _EventInfos.Remove(eventInfo);
            }
        }

        public void Invoke(object sender, T args)
        {
            // Iterates a copy so entries can be removed during the loop.
            foreach (EventInfo eventInfo in _EventInfos.ToList())
            {
                // A handler whose target was collected is dropped instead of being called.
                if (eventInfo.Target == null)
                    _EventInfos.Remove(eventInfo);
                else
                    eventInfo.Invoke(sender, args);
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
                // A static handler has a null target, so it counts as dead and is removed on the
                // next Invoke without being called.
                TargetWeakRef = new WeakReference(del.Target);
                Method = del.GetMethodInfo();
            }

            public object Target { get => TargetWeakRef.Target; }

            public void Invoke(object sender, T args)
            {
                Method.Invoke(Target, new object[] { sender, args });
            }

            public bool Equals(Delegate other) => Target == other.Target && Method == other.GetMethodInfo();
        }
    }
}
