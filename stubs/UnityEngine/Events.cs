// Stand-ins for UnityEngine.Events (UnityEvent listeners) and UnityEngine.Analytics (events are logged).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        // An exception in a listener is logged, as the event system does, and the others still run.
        internal static void Guard(System.Action call)
        {
            try
            {
                call();
            }
            catch (System.Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                Guard(() => listener());
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
            {
                UnityEvent.Guard(() => listener(arg0));
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            // Nothing is sent and the result is always Ok, where Unity Analytics hands the event
            // to its service and can report other results.
            Debug.Log("Analytics.CustomEvent: " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
