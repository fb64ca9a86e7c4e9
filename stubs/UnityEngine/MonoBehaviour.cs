// Stand-in for UnityEngine's MonoBehaviour (script lifecycle state, Invoke by name, coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enabledState;   // between OnEnable and OnDisable
        [NonSerialized] internal bool started;

        // Awake once, then OnEnable if enabled; only on live active objects and never while a scene builder runs.
        internal void WakeUp()
        {
            if (World.Building || destroyed || !_gameObject.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                World.Send(this, "Awake");
                if (destroyed || !_gameObject.activeInHierarchy) return;
            }
            if (_enabled && !enabledState)
            {
                enabledState = true;
                World.Send(this, "OnEnable");
            }
        }

        internal void GoToSleep()
        {
            if (!enabledState) return;
            enabledState = false;
            World.Send(this, "OnDisable");
        }

        internal void EnabledChanged()
        {
            if (_enabled) WakeUp();
            else GoToSleep();
        }

        // Scaled time. An IEnumerator method named here is called like any other and its returned enumerator
        // is discarded, as a plain call would do: its body never runs.
        public void Invoke(string methodName, float time)
        {
            AddInvoke(methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0f)
            {
                Debug.LogError("InvokeRepeating: the repeat rate must be greater than 0.");
                return;
            }
            AddInvoke(methodName, time, repeatRate);
        }

        void AddInvoke(string methodName, float time, float repeatRate)
        {
            MethodInfo method = World.FindMethod(GetType(), methodName, false);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            World.Invokes.Add(new World.InvokeTimer
            {
                owner = this,
                name = methodName,
                method = method,
                due = Time.s_time + time,
                repeatRate = repeatRate,
            });
        }

        public void CancelInvoke()
        {
            foreach (World.InvokeTimer t in World.Invokes)
            {
                if (t.owner == (object)this) t.cancelled = true;
            }
        }

        public void CancelInvoke(string methodName)
        {
            foreach (World.InvokeTimer t in World.Invokes)
            {
                if (t.owner == (object)this && t.name == methodName) t.cancelled = true;
            }
        }

        // Runs at once up to the first yield; refused on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            World.Coroutines.Add(c);
            World.Advance(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in World.Coroutines)
            {
                if (c.owner == (object)this) c.done = true;
            }
        }
    }
}
