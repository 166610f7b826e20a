/*
 * Spinning pickup that counts itself once when a Player-tagged collider enters its trigger. It
 * tells the UI counter and its parent CoinFormation, hides behind a sparkle effect and destroys
 * itself half a second later. Awake schedules the endless spin after a random delay, so coins
 * start turning at different times.
 */
using UnityEngine;
using DG.Tweening;

[DisallowMultipleComponent]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Collider2D))]
public class Coin : MonoBehaviour
{
    [SerializeField] private float _rotationSpeed;
    [SerializeField] private GameObject _sparkleEffectPrefab;

    private UIViewCoin _uiViewCoin;
    private SpriteRenderer _spriteRenderer;
    private Collider2D _collider2D;
    bool _collected;
    
    private void Awake()
    {
        _uiViewCoin = FindObjectOfType<UIViewCoin>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _collider2D = GetComponent<Collider2D>();
        Invoke(nameof(Spin), Random.Range(0, _rotationSpeed));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Player"))
            Collect();
    }

    /// <summary>
    /// _collected keeps a second trigger during the hidden half second from counting the coin
    /// twice. The parent must carry a CoinFormation.
    /// </summary>
    void Collect()
    {
        if (!_collected)
        {
            _collected = true;
            AudioController.Instance.PlayCoinSoundEffect();
            _uiViewCoin.IncrementCoins();
            transform.parent.GetComponent<CoinFormation>().CollectCoin();
            // The coin is hidden and its collider turned off rather than destroyed, so the sparkle
            // parented to it can play until Destroy removes both.
            _collider2D.enabled = false;
            _spriteRenderer.enabled = false;
            GameObject tempSparkleEffect = Instantiate(_sparkleEffectPrefab, transform.position, Quaternion.identity);
            tempSparkleEffect.transform.parent = transform;
            Invoke(nameof(DestroyAfterAnimation), 0.5f);
        }
    }

    public void DestroyAfterAnimation()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// _rotationSpeed is the seconds per full turn, so a larger value spins slower. The direction
    /// is picked by WeightedBool(0.5f) and the loop never ends.
    /// </summary>
    void Spin()
    {
        if (RandomExtension.WeightedBool(0.5f))
        {
            transform.DORotate(new Vector3(0, 0, 360), _rotationSpeed, RotateMode.FastBeyond360).SetLoops(-1);
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, -360), _rotationSpeed, RotateMode.FastBeyond360).SetLoops(-1);
        }
    }
}
