//-----------------------------------
// using
//-----------------------------------
// Default
using UnityEngine;


/// <summary>
/// When an object tagged Platform enters this trigger, its Platform component's DestroyPlatform is
/// called; objects with other tags are ignored.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]

public class Shredder : MonoBehaviour
{
    // Event
    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject gameObject = other.gameObject;
        if (gameObject.CompareTag("Platform"))
        {
            gameObject.GetComponent<Platform>().DestroyPlatform();
        }
    }
}
