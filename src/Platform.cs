/*
 * Fills a horizontal platform with obstacles and coin formations when it starts, with the obstacle
 * spawn chance growing as the saved score rises. Each kind walks left to right from near the left
 * edge in steps of a minimum spacing plus a random extra. It rolls a spawn at each step and stops
 * within one spacing of the right edge. Spawned objects become children, and DestroyPlatform ends
 * their coin formations as failed before removing the platform.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[DisallowMultipleComponent]
public class Platform : MonoBehaviour
{
    [SerializeField] private GameObject[] _obstaclePrefabArray;
    [SerializeField] private float _minimumDistanceBetweenObstacles;
    [SerializeField] private float _baseSpawnLikelihood;
    [SerializeField] private float _spawnLikelihoodIncrement;
    [SerializeField] private float _spawnLikelihoodIncrementFrequency;
    [SerializeField] private float _spawnRandomOffSetMax;
    [SerializeField] private bool _debugDistanceBetweenObstacles;
    [SerializeField] private GameObject[] _coinFormationPrefabArray;
    [SerializeField] private float _coinSpawnLikelihood;
    [SerializeField] private float _minimumDistanceBetweenCoinFormations;

    [ReadOnly]
    [SerializeField] private float _spawnLikelihood;
    
    private float _width; // Keep in mind, this script assumes a horizontal level design
    private float _xPositionToPopulateObstacle;
    private int _obstaclePrefabArrayLength;
    private int _numberOfChancesToInstantiateAnObstacle;
    private int _coinFormationPrefabArrayLength;
    private int _numberOfChancesToInstantiateACoinFormation;
    private float _xPositionToPopulateCoinFormation;
    
    private void Awake()
    {
        // The chance grows geometrically with score: base 0.3, increment 1.1, frequency 10 and
        // score 20 give 0.3 × 1.1² = 0.363. Dividing by the float frequency keeps the growth
        // smooth between steps. SaveGameController.Instance must exist before this Awake.
        _spawnLikelihood = _baseSpawnLikelihood * Mathf.Pow(_spawnLikelihoodIncrement, SaveGameController.Instance.SaveGameData.Score / _spawnLikelihoodIncrementFrequency);
        _obstaclePrefabArrayLength = _obstaclePrefabArray.Length;
        _coinFormationPrefabArrayLength = _coinFormationPrefabArray.Length;
    }

    private void Start()
    {
        _width = PlatformManager.Instance.PlatformWidth;
        float adjustedWidth = transform.localScale.x * _width;
        // The first slot is the scaled left edge plus a random extra plus one spacing. A platform
        // at x 0 with width 10, x scale 2 and spacing 4 puts it between -6 and -6 +
        // _spawnRandomOffSetMax.
        _xPositionToPopulateObstacle = transform.position.x - adjustedWidth / 2 + Random.Range(0, _spawnRandomOffSetMax) + _minimumDistanceBetweenObstacles;
        _xPositionToPopulateCoinFormation = transform.position.x - adjustedWidth / 2 + Random.Range(0, _spawnRandomOffSetMax) + _minimumDistanceBetweenCoinFormations;
        // Rounded width over spacing caps the number of steps; in the example 20 / 4 gives 5.
        // Because of the random extra, the right-edge checks often end the walk sooner.
        _numberOfChancesToInstantiateAnObstacle = Mathf.RoundToInt(adjustedWidth / _minimumDistanceBetweenObstacles);
        _numberOfChancesToInstantiateACoinFormation = Mathf.RoundToInt(adjustedWidth / _minimumDistanceBetweenCoinFormations);
        // No slot is tried when the first one already lies within one spacing of the right edge.
        if (_xPositionToPopulateObstacle > transform.position.x + adjustedWidth / 2 - _minimumDistanceBetweenObstacles)
        {
            _numberOfChancesToInstantiateAnObstacle = 0;
        }
        if (_xPositionToPopulateCoinFormation > transform.position.x + adjustedWidth / 2 - _minimumDistanceBetweenCoinFormations)
        {
            _numberOfChancesToInstantiateACoinFormation = 0;
        }
        PopulateWithObstacles();
        PopulateWithCoins();
    }

    private void PopulateWithObstacles()
    {
        for (int index = 0; index < _numberOfChancesToInstantiateAnObstacle; index++)
        {
            if (!_debugDistanceBetweenObstacles)
            {
                // Each slot spawns with probability _spawnLikelihood, so a value of 1 or more
                // fills every slot.
                if (Random.Range(0f, 1f) < _spawnLikelihood)
                {
                    GameObject tempObstacle = Instantiate(_obstaclePrefabArray[Random.Range(0, _obstaclePrefabArrayLength)], new Vector3(_xPositionToPopulateObstacle, transform.position.y, transform.position.z), Quaternion.identity);
                    // The child is parented before its Start runs, so Obstacle and CoinFormation
                    // can read the platform's scale to set their height.
                    tempObstacle.transform.parent = transform;
                }
                _xPositionToPopulateObstacle += _minimumDistanceBetweenObstacles + Random.Range(0, _spawnRandomOffSetMax);
                if (_xPositionToPopulateObstacle > transform.position.x + _width * transform.localScale.x / 2 - _minimumDistanceBetweenObstacles)
                {
                    break;
                }
            }
            else
            {
                // Debug mode places an obstacle at every slot at exactly the minimum spacing, with
                // no likelihood roll and no random extra.
                GameObject tempObstacle = Instantiate(_obstaclePrefabArray[Random.Range(0, _obstaclePrefabArrayLength)], new Vector3(_xPositionToPopulateObstacle, transform.position.y, transform.position.z), Quaternion.identity);
                tempObstacle.transform.parent = transform;
                _xPositionToPopulateObstacle += _minimumDistanceBetweenObstacles;
                if (_xPositionToPopulateObstacle > transform.position.x + _width * transform.localScale.x / 2 - _minimumDistanceBetweenObstacles)
                {
                    break;
                }
            }
        }
    }
    
    private void PopulateWithCoins()
    {
        for (int index = 0; index < _numberOfChancesToInstantiateACoinFormation; index++)
        {
            // Coin formations use the fixed _coinSpawnLikelihood, which does not grow with score.
            if (Random.Range(0f, 1f) < _coinSpawnLikelihood)
            {
                GameObject tempCoinFormation = Instantiate(_coinFormationPrefabArray[Random.Range(0, _coinFormationPrefabArrayLength)], new Vector3(_xPositionToPopulateCoinFormation, transform.position.y, transform.position.z), Quaternion.identity);
                tempCoinFormation.transform.parent = transform;
            }
            _xPositionToPopulateCoinFormation += _minimumDistanceBetweenCoinFormations + Random.Range(0, _spawnRandomOffSetMax);
            if (_xPositionToPopulateCoinFormation > transform.position.x + _width * transform.localScale.x / 2 - _minimumDistanceBetweenCoinFormations)
            {
                break;
            }
        }
    }

    public void DestroyPlatform()
    {
        int childrenCount = transform.childCount;
        for (int index = 0; index < childrenCount; index++)
        {
            Transform child = transform.GetChild(index);
            // Only children tagged Obstacle that have at least one child are treated as holding a
            // coin formation. DestroyEarly reports it to PlayerController as failed and destroys
            // it before the platform goes.
            if (child.CompareTag("Obstacle") && child.childCount >= 1)
            {
                child.GetComponentInChildren<CoinFormation>().DestroyEarly();
            }
        }

        Destroy(gameObject);
    }
}
