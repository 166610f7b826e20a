/*
 * Keeps one instance across scene loads: the first Awake claims Instance, and any later copy
 * destroys its own object.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AssetController : MonoBehaviour {
    public static AssetController Instance;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this) {
            Destroy(gameObject);
            return;
        }
    }

    private void Start() {
    }
}
