// Stand-in for UnityEngine.Events' UnityEventBase (run-time listeners only; they are not serialized, so clones start without them).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        List<Delegate> _calls;

        List<Delegate> Calls
        {
            get
            {
                if (_calls == null)
                {
                    _calls = new List<Delegate>();
                }
                return _calls;
            }
        }

        internal void AddCall(Delegate call)
        {
            if (call != null)
            {
                Calls.Add(call);
            }
        }

        internal void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        // The listeners as they are when Invoke starts: adding or removing one during Invoke takes effect next time.
        internal Delegate[] Snapshot()
        {
            return _calls == null ? Array.Empty<Delegate>() : _calls.ToArray();
        }
    }
}
