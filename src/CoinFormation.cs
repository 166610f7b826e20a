/*
 * Groups Coin children and decides whether the player collected all of them in time. Each
 * collected coin restarts a timer of _delayBeforeDestruction seconds. If that timer fires first,
 * DestroyEarly reports a failed collection to PlayerController and removes the formation.
 * Collecting the last coin cancels it, reports success and removes the formation after the same
 * delay.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[DisallowMultipleComponent]
public class CoinFormation : MonoBehaviour
{
    [SerializeField] private float _verticalOffsetMin;
    [SerializeField] private float _verticalOffsetMax;
    [SerializeField] private bool _doVerticalOffset;
    [SerializeField] private float _delayBeforeDestruction;
        
    private PlayerController _playerController;
    private int _numberOfCoins;
    
    private void Awake()
    {
        _playerController = FindObjectOfType<PlayerController>();
        // Every child present when the prefab is instantiated counts as a coin.
        _numberOfCoins = transform.childCount;
    }

    private void Start()
    {
        if(_doVerticalOffset)
            transform.position += Vector3.up * (Random.Range(_verticalOffsetMin, _verticalOffsetMax) + transform.parent.localScale.y * PlatformManager.Instance.PlatformHeight / 2);
    }

    public void CollectCoin()
    {
        _numberOfCoins--;
        CancelInvoke(nameof(DestroyEarly));
        Invoke(nameof(DestroyEarly), _delayBeforeDestruction);
        
        if (_numberOfCoins <= 0)
        {
            _playerController.SuccessfulCoinCollection();
            CancelInvoke(nameof(DestroyEarly));
            Invoke(nameof(DestroyAfterDelay), _delayBeforeDestruction);
        }
    }

    public void DestroyEarly()
    {
        _playerController.UnsuccessfulCoinCollection();
        Destroy(gameObject);
    }

    private void DestroyAfterDelay()
    {
        Destroy(gameObject);
    }
}
