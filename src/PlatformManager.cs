//-----------------------------------
// using
//-----------------------------------
// Default
using UnityEngine;
// Extension
using Sirenix.OdinInspector;


/// <summary>
/// Generates a run of platforms ahead of the player as children of this object. StartSpawning seeds
/// the generator from the starting platform reported by PlayerController. After that, Update calls
/// Spawn every frame and adds at most one platform per frame until the child count reaches
/// _numberOfPlatforms. Each new platform's height and horizontal gap are drawn relative to the
/// previous platform, which is tracked in _previousPlatformHeight and
/// _furthestXPositionOfPreviousPlatform. StopSpawning halts generation, Clear removes the spawned
/// children, and a single instance survives scene loads through the static Instance.
/// </summary>
[DisallowMultipleComponent]
public class PlatformManager : MonoBehaviour
{
    // Properties
    public static PlatformManager Instance;

    /// <summary>
    /// _platformWidth is the world width of a platform at localScale.x of 1, so half the scale
    /// times it gives the distance from a platform's centre to its edge.
    /// </summary>
    public float PlatformWidth
    {
        get { return _platformWidth; }
        private set { _platformWidth = value; }
    }
    public float PlatformHeight
    {
        get { return _platformHeight; }
        private set { _platformHeight = value; }
    }




    // Self
    [SerializeField] private float _maxGapInHeight;
    [SerializeField] private float _maxDropInHeight;

    [SerializeField] private float _maxWidth;
    [SerializeField] private float _minWidth;

    [SerializeField] private GameObject _platformPrefab;
    [SerializeField] private float _minXDistanceBetweenPlatforms;
    [SerializeField] private float _maxTotalDistanceBetweenPlatforms;

    [SerializeField] private float _numberOfPlatforms;

    [SerializeField] private float _platformWidth;
    [SerializeField] private float _platformHeight;

    [SerializeField] private bool _debugMaxDistance;
    [SerializeField] private bool _debugMinWidth;

    /// <summary>
    /// Right edge in world x and the y of the latest platform, which together are the reference for
    /// placing the next one.
    /// </summary>
    [ReadOnly] [SerializeField] private float _furthestXPositionOfPreviousPlatform;
    [ReadOnly] [SerializeField] private float _previousPlatformHeight;

    private int _numberOfChildren;
    private bool _spawning;

    private PlayerController _playerController;




    // Init
    private void Awake()
    {
        // The first instance becomes the singleton and persists across scene loads; any later copy
        // destroys its own GameObject and returns before looking up the player.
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

        _playerController = FindObjectOfType<PlayerController>();
    }




    // Event
    private void Update()
    {
        if (_spawning)
        {
            Spawn();
        }
    }




    // Other
    public void StartSpawning()
    {
        Vector3 startingPlatformPosition = _playerController.StartingPlatformPosition;

        _previousPlatformHeight = startingPlatformPosition.y;

        // Right edge of the starting platform is its centre x plus half its scale times
        // _platformWidth, e.g. x 0, scale 4 and width 1 give 2.
        _furthestXPositionOfPreviousPlatform = startingPlatformPosition.x + (_playerController.StartingPlatformScale.x / 2) * _platformWidth;


        _spawning = true;
    }

    public void Clear()
    {
        _numberOfChildren = transform.childCount;

        // Starting at index 1 leaves the first child in place; Destroy takes effect at the end of
        // the frame, so childCount is read once beforehand.
        for (int i = 1; i < _numberOfChildren; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void StopSpawning()
    {
        _spawning = false;
    }




    // Extra
    private void Spawn()
    {
        _numberOfChildren = transform.childCount;


        // Every child is counted, so a platform removed elsewhere is replaced on a later frame,
        // one per frame.
        if (_numberOfChildren < _numberOfPlatforms)
        {
            float randomWidth = Random.Range(_minWidth, _maxWidth);
            if (_debugMinWidth)
            {
                randomWidth = _minWidth;
            }

            // Height moves from the previous platform by up to _maxGapInHeight upward or
            // _maxDropInHeight downward.
            float randomHeight = _previousPlatformHeight + Random.Range(-_maxDropInHeight, _maxGapInHeight);
            // Debug mode forces the extreme instead: a full rise, or on a coin flip a full drop.
            if (_debugMaxDistance)
            {
                randomHeight = _previousPlatformHeight + _maxGapInHeight;
                if (RandomExtension.WeightedBool(0.5f))
                {
                    randomHeight = _previousPlatformHeight - _maxDropInHeight;
                }
            }

            // http://www.wolframalpha.com/input/?i=max+distance+between+objects+at+a+angle
            float maxDistanceForXAxis = Mathf.Sqrt(Mathf.Pow(_maxTotalDistanceBetweenPlatforms, 2) - Mathf.Pow(randomHeight - _previousPlatformHeight, 2));

            // maxDistanceForXAxis is the horizontal leg left when the straight-line gap is capped
            // at _maxTotalDistanceBetweenPlatforms: a total of 5 and a height change of 3 give
            // sqrt(25 − 9) = 4. The root stays real only while the height change does not exceed
            // that total. The new centre is the previous right edge plus the gap plus half the new
            // width, e.g. edge 10, gap 4, width 2 and _platformWidth 1 give 15.
            float randomXPosition = (randomWidth / 2) * _platformWidth + _furthestXPositionOfPreviousPlatform + Random.Range(_minXDistanceBetweenPlatforms, maxDistanceForXAxis);
            if (_debugMaxDistance)
            {
                randomXPosition = (randomWidth / 2) * _platformWidth + _furthestXPositionOfPreviousPlatform + maxDistanceForXAxis;
            }

            // The platform keeps this object's z.
            GameObject newPlatform = Instantiate(_platformPrefab, new Vector3(randomXPosition, randomHeight, transform.position.z), Quaternion.identity);

            Transform newPlatformTransform = newPlatform.transform;
            newPlatformTransform.parent = transform;
            newPlatformTransform.localScale = new Vector3(randomWidth, newPlatformTransform.localScale.y, newPlatformTransform.localScale.z);

            // The new platform was parented last, so it sits at the old child count as its index;
            // its actual position and scale become the reference for the next spawn.
            Transform newestChild = transform.GetChild(_numberOfChildren);
            _previousPlatformHeight = newestChild.position.y;

            _furthestXPositionOfPreviousPlatform = newestChild.position.x + (newestChild.localScale.x / 2) * _platformWidth;
        }
    }
}
