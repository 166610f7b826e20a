/*
 * Lifts an obstacle on Start so it rests above its parent platform, by the serialized offset plus
 * half the platform height scaled by the parent's y scale. The parent therefore has to be set
 * before Start runs.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Obstacle : MonoBehaviour
{
    [SerializeField] private float _verticalOffset;

    private PlayerController _playerController;
    private float _xPosition;
    private bool _hasPassed;
    
    private void Awake()
    {
        _playerController = FindObjectOfType<PlayerController>();
    }

    private void Start()
    {
        transform.position += Vector3.up * (_verticalOffset + transform.parent.localScale.y * PlatformManager.Instance.PlatformHeight / 2);
        _xPosition = transform.position.x;
    }
}
