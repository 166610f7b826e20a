/*
 * Keeps one component alive across scene loads whose TriggerEvent sends a parameterless custom
 * event of the given name to Unity Analytics.
 */
using UnityEngine;
using UnityEngine.Analytics;

[DisallowMultipleComponent]
public class UnityAnalyticsController : MonoBehaviour
{
    public static UnityAnalyticsController Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
    }

    public void TriggerEvent(string eventName)
    {
        Analytics.CustomEvent(eventName);
    }
}
