/*
 * While the player moves, eases the camera toward a point ahead of the player. Whenever the player
 * is not moving, it snaps the camera back to its start position.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class FollowPlayer : MonoBehaviour
{
    [SerializeField] private float _horizontalLerpSpeed;
    [SerializeField] private float _verticalLerpSpeed;

    private PlayerController _playerController;
    private Transform _playerTransform;
    private float _offSetOfPlayer;
    private Vector3 _startPositionVector3;
    
    private void Awake()
    {
        _playerController = FindObjectOfType<PlayerController>();
        _playerTransform = _playerController.transform;
        // The player's starting x is the reference. With the player starting at x = -2, the target
        // x is player.x + 3.
        _offSetOfPlayer = _playerTransform.position.x;
        _startPositionVector3 = transform.position;
    }

    private void Update()
    {
        if (_playerController.Moving)
        {
            Vector3 cameraPosition = transform.position;
            Vector3 playerPosition = _playerTransform.position;
            // Each frame closes a fraction of the gap, Time.deltaTime times the speed. Mathf.Lerp
            // clamps t, so once that product reaches 1 the camera jumps straight to the target.
            float xMove = Mathf.Lerp(cameraPosition.x, playerPosition.x - _offSetOfPlayer * 1.5f, Time.deltaTime * _horizontalLerpSpeed);
            float yMove = Mathf.Lerp(cameraPosition.y, playerPosition.y, Time.deltaTime * _verticalLerpSpeed);
            transform.position = new Vector3(xMove, yMove, cameraPosition.z);
        }
        else
        {
            transform.position = _startPositionVector3;
        }
    }
}
