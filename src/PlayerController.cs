//-----------------------------------
// using
//-----------------------------------
// Default
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
// Extension
using DG.Tweening;
using Sirenix.OdinInspector;


/// <summary>
/// Runs the player character. It moves right each frame at a speed that grows with the saved score,
/// reads the first touch to jump or slide, and drives the game's start, death, respawn and end.
/// StartGame starts PlatformManager spawning from the starting platform position captured in Awake.
/// A first death offers one respawn through UIConfirm, and a later death ends the game, which stops
/// and clears platforms, saves a new high score and switches the UI. Jump and slide share the
/// _onFloor flag set by collisions, plus time stamps that keep one move from cutting short the
/// other's rotation.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]



public class PlayerController : MonoBehaviour
{
    // Properties
    public float MoveSpeed
    {
        get { return _moveSpeed; }
        private set { _moveSpeed = value; }
    }
    public bool Moving
    {
        get { return _moving; }
        private set { _moving = value; }
    }
    public float xPosition
    {
        get { return transform.position.x; }
    }
    public bool OnFire
    {
        get { return _onFire; }
        private set { _onFire = value; }
    }
    public Vector3 StartingPlatformPosition
    {
        get { return _startingPlatformPositionVector3; }
        private set { _startingPlatformPositionVector3 = value; }
    }
    public Vector3 StartingPlatformScale
    {
        get { return _startingPlatformScaleVector3; }
        private set { _startingPlatformScaleVector3 = value; }
    }




    // Inspector
    [SerializeField] private float _baseMoveSpeed;
    /// <summary>
    /// Recomputed on every Update by UpdateMoveSpeed from the score, so the value StartGame assigns
    /// lasts only until the next frame.
    /// </summary>
    [ReadOnly] [SerializeField] private float _moveSpeed;

    [SerializeField] private float _standardJumpForce;
    [SerializeField] private float _slideRotationSpeed;
    [SerializeField] private float _incrementMoveSpeed;
    /// <summary>
    /// _incrementMoveSpeed is the factor applied once per _incrementMoveSpeedFrequency points of
    /// score.
    /// </summary>
    [SerializeField] private float _incrementMoveSpeedFrequency;
    [SerializeField] private float _maxMoveSpeed;
    [SerializeField] private bool _debugMaxMoveSpeed;

    [SerializeField] private BoxCollider2D _runBoxCollider2D;
    [SerializeField] private BoxCollider2D _slideBoxCollider2D;

    [SerializeField] private GameObject[] _trailRendererPrefabArray;

    [SerializeField] private float _runAnimationSpeed;
    [SerializeField] private float _flipAnimationSpeed;
    [SerializeField] private Ease _flipAnimationEase;

    /// <summary>
    /// Length of the coin streak needed before OnFire turns on.
    /// </summary>
    [SerializeField] private int _numberOfSuccessfulCoinCollectionsBeforeOnFire;

    [SerializeField] private GameObject _countDownPrefab;

    [SerializeField] private Transform _startingPlatformTransform;
    [SerializeField] private Transform _scoreMultiplierDisplayTransform;
    [SerializeField] private float _scoreMultiplierDisplayAnimationTime;
    [SerializeField] private Ease _scoreMultiplierDisplayAnimationEase;




    // Self
    [ReadOnly] [SerializeField] private bool _onFloor;
    private bool _moving;
    private bool _jump;
    private bool _slide;
    private bool _canShake = true;

    private Rigidbody2D _rigidbody2D;

    /// <summary>
    /// Time.time before which StopSlide defers; set to the slide start plus the rotation time.
    /// </summary>
    private float _canStopSlidingTimeStamp;
    /// <summary>
    /// Time.time before which a jump defers; set when a slide ends so the rotation back to upright
    /// finishes first.
    /// </summary>
    private float _canJumpTimeStamp;

    private Camera _mainCamera;
    private float _distanceToCamera;
    private Vector3 _startingPositionVector3;

    private UIController _uiController;
    private UIViewScore _uiViewScore;

    /// <summary>
    /// True once the single reward-ad respawn has been used this game, after which a death ends the
    /// game.
    /// </summary>
    private bool _hasRespawned;

    private Button _rewardAdButton;
    private Animator _animator;

    private float _floorLeftTimeStamp;

    private InformationDisplayText _informationDisplayText;

    /// <summary>
    /// Denominator of the animation speed formula, computed once in Awake.
    /// </summary>
    private float _differenceInMinAndMaxSpeed;

    private bool _onFire;
    private int _numberOfSuccessfulCoinCollections;

    private Vector3 _startingPlatformPositionVector3;
    private Vector3 _startingPlatformScaleVector3;

    private UIConfirm _uiConfirm;

    private GameObject _activeTrailRendererGameObject;

    private UIShop _uiShop;

    private bool _touchEnabled;

    private bool _leftHandedControlScheme;




    #region Event
    private void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _mainCamera = Camera.main;

        // Distance along z from the camera to the player, used as the z value when a touch is
        // converted to viewport space.
        _distanceToCamera = transform.position.z - _mainCamera.transform.position.z;

        _startingPositionVector3 = transform.position;

        _uiController = FindObjectOfType<UIController>();
        _uiViewScore = FindObjectOfType<UIViewScore>();

        _animator = GetComponent<Animator>();

        _informationDisplayText = FindObjectOfType<InformationDisplayText>();

        _differenceInMinAndMaxSpeed = _maxMoveSpeed - _baseMoveSpeed;

        // Captured in Awake, before Start hides the platform, so these hold its real position and
        // scale for PlatformManager and ShowSprites.
        _startingPlatformPositionVector3 = _startingPlatformTransform.position;
        _startingPlatformScaleVector3 = _startingPlatformTransform.localScale;

        _uiConfirm = FindObjectOfType<UIConfirm>();

        _uiShop = FindObjectOfType<UIShop>();

        // The multiplier display starts shrunk to nothing, instantly.
        _scoreMultiplierDisplayTransform.DOScale(Vector3.zero, 0);
    }


    private void Start()
    {
        HideSprites();
    }


    /// <summary>
    /// Speed is recomputed after moving, so each frame moves at the speed from the previous frame.
    /// </summary>
    private void Update()
    {
        Move();

        UpdateMoveSpeed();
    }


    private void OnCollisionEnter2D(Collision2D other)
    {
        GameObject gameObject = other.gameObject;
        // Floor and Platform contacts set and clear the same flag, so leaving any one of two
        // touching surfaces clears it.
        if (gameObject.CompareTag("Floor") || gameObject.CompareTag("Platform"))
        {
            _onFloor = true;
        }
    }


    private void OnCollisionExit2D(Collision2D other)
    {
        GameObject gameObject = other.gameObject;
        if (gameObject.CompareTag("Floor") || gameObject.CompareTag("Platform"))
        {
            _onFloor = false;
        }
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject gameObject = other.gameObject;
        if (gameObject.CompareTag("Obstacle"))
        {
            Die();
        }
    }
    #endregion




    #region Other
    /// <summary>
    /// Resets the score through UIViewScore, shows the player and starting platform, seeds spawning
    /// from the starting platform, resets the coin streak, then places a countdown under the UI
    /// controller's first child.
    /// </summary>
    public void StartGame()
    {
        _uiViewScore.StartGame();

        ShowSprites();

        _moving = true;
        _moveSpeed = _baseMoveSpeed;

        _uiViewScore.Clear();


        PlatformManager.Instance.StartSpawning();

        _hasRespawned = false;
        UnsuccessfulCoinCollection();

        Instantiate(_countDownPrefab, _uiController.transform.GetChild(0));
    }


    /// <summary>
    /// Returns the player to the start, stops and clears platforms, and saves the score as the high
    /// score only when it beats the old one, then shows the game-over UI.
    /// </summary>
    public void EndGame()
    {
        transform.position = _startingPositionVector3;

        _moving = false;


        PlatformManager.Instance.StopSpawning();
        PlatformManager.Instance.Clear();

        if (SaveGameController.Instance.SaveGameData.Score > SaveGameController.Instance.SaveGameData.HighScore)
        {
            SaveGameController.Instance.SaveGameData.HighScore = SaveGameController.Instance.SaveGameData.Score;

            SaveGameController.Instance.SaveGame();
        }


        _uiController.UIGameOver();


        HideSprites();
    }


    /// <summary>
    /// Same teardown as EndGame, but it also removes the trail and touch input and goes to the main
    /// menu instead of game over.
    /// </summary>
    public void EndGameEarly()
    {
        DisableTrailRenderer();
        DisableTouch();

        transform.position = _startingPositionVector3;

        _moving = false;


        PlatformManager.Instance.StopSpawning();
        PlatformManager.Instance.Clear();

        if (SaveGameController.Instance.SaveGameData.Score > SaveGameController.Instance.SaveGameData.HighScore)
        {
            SaveGameController.Instance.SaveGameData.HighScore = SaveGameController.Instance.SaveGameData.Score;

            SaveGameController.Instance.SaveGame();
        }


        _uiController.UIMainMenu();

        HideSprites();
    }
    #endregion




    #region Move
    private void Move()
    {
        if (_moving)
        {
            // Horizontal movement is a direct transform shift scaled by frame time, independent of
            // the rigidbody.
            transform.position += Vector3.right * _moveSpeed * Time.deltaTime;


            // Jump Or Slide Input
            if (Input.touchCount > 0)
            {
                // Only the first touch is read; in viewport space x and y run from 0 to 1.
                Vector3 touchVector3 = Input.GetTouch(0).position;

                Vector3 touchPositionViewportVector3 = _mainCamera.ScreenToViewportPoint(new Vector3(touchVector3.x, touchVector3.y, _distanceToCamera));

                float touchPositionViewportXFloat = touchPositionViewportVector3.x;
                float touchPositionViewportYFloat = touchPositionViewportVector3.y;


                // Right-handed, the right half slides and the left half jumps only below 0.9 in y.
                // Left-handed swaps the two actions and keeps the y limit on the left half. A
                // touch at viewport (0.3, 0.95) does nothing in either scheme, and neither does x
                // exactly 0.5.
                if (_leftHandedControlScheme == false)
                {
                    if (_touchEnabled && touchPositionViewportXFloat > 0.5f && _slide == false)
                    {
                        StartSlide();
                    }
                    else if (_touchEnabled && touchPositionViewportXFloat < 0.5f && touchPositionViewportYFloat < 0.9f && _jump == false)
                    {
                        StartJump();
                    }
                }
                else
                {
                    if (_touchEnabled && touchPositionViewportXFloat > 0.5f && _jump == false)
                    {
                        StartJump();
                    }
                    else if (_touchEnabled && touchPositionViewportXFloat < 0.5f && touchPositionViewportYFloat < 0.9f && _slide == false)
                    {
                        StartSlide();
                    }
                }
            }
            else
            {
                // With no touch, any slide ends, so a slide lasts only while a finger is down.
                StopSlide();
            }
        }
    }


    /// <summary>
    /// Works only from the floor. _jump is set before the time check, so the touch handler will not
    /// call again while a jump waits. If the post-slide delay has not passed, the call is
    /// rescheduled with Invoke.
    /// </summary>
    public void StartJump()
    {
        if (_onFloor)
        {
            _jump = true;

            StopSlide();


            if (Time.time >= _canJumpTimeStamp)
            {
                AudioController.Instance.PlayJumpSoundEffect();

                // Cleared at once so repeated touches before the collision exit cannot add force
                // again.
                _onFloor = false;


                _rigidbody2D.AddForce(Vector2.up * _standardJumpForce);

                StartCoroutine(JumpAnimation());
            }
            else
            {
                Invoke("StartJump", Time.time - _canJumpTimeStamp);
            }
        }
    }


    /// <summary>
    /// Swaps the run collider for the slide collider and rotates the body 90 degrees on unscaled
    /// time through SetUpdate(true). StopSlide is blocked until that rotation time has elapsed.
    /// </summary>
    public void StartSlide()
    {
        if (_onFloor)
        {
            _slide = true;

            AudioController.Instance.PlaySlideSoundEffect();


            _animator.ResetTrigger("Run");
            _animator.SetTrigger("Slide");
            _slideBoxCollider2D.enabled = true;
            _runBoxCollider2D.enabled = false;
            transform.DORotate(new Vector3(0, 0, 90), _slideRotationSpeed).SetUpdate(true);
            _canStopSlidingTimeStamp = Time.time + _slideRotationSpeed;
        }
    }


    public void StopJump()
    {
        _jump = false;
    }


    /// <summary>
    /// Does nothing unless sliding. Once allowed, it blocks jumps for one rotation time while the
    /// body turns back upright, then restores the run collider and animation.
    /// </summary>
    public void StopSlide()
    {
        if (_slide)
        {
            if (Time.time >= _canStopSlidingTimeStamp)
            {
                _canJumpTimeStamp = Time.time + _slideRotationSpeed;


                _slide = false;


                _animator.ResetTrigger("Slide");
                _animator.SetTrigger("Run");
                _runBoxCollider2D.enabled = true;
                _slideBoxCollider2D.enabled = false;
                transform.DORotate(Vector3.zero, _slideRotationSpeed).SetUpdate(true);
            }
            else
            {
                Invoke("StopSlide", Time.time - _canStopSlidingTimeStamp);
            }
        }
    }


    private void EnableShake()
    {
        _canShake = true;
    }


    /// <summary>
    /// Picks a random direction for a full 360 degree flip, waits the flip duration, then clears
    /// _jump and returns to running. Respawn's StopAllCoroutines can end it before that point.
    /// </summary>
    private IEnumerator JumpAnimation()
    {
        _animator.ResetTrigger("Run");
        _animator.SetTrigger("Jump");

        if (RandomExtension.WeightedBool(0.5f))
        {
            transform.DORotate(new Vector3(0, 0, 360), _flipAnimationSpeed, RotateMode.FastBeyond360).SetEase(_flipAnimationEase).SetUpdate(true);
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, -360), _flipAnimationSpeed, RotateMode.FastBeyond360).SetEase(_flipAnimationEase).SetUpdate(true);
        }


        yield return new WaitForSeconds(_flipAnimationSpeed);


        _jump = false;

        _animator.ResetTrigger("Jump");
        _animator.SetTrigger("Run");
    }
    #endregion




    #region Other
    private void UpdateMoveSpeed()
    {
        // Speed grows geometrically with score: base 5, factor 1.1, frequency 100 and score 200
        // give 5 × 1.1² = 6.05. It is capped at _maxMoveSpeed, or pinned there in debug mode.
        _moveSpeed = _baseMoveSpeed * Mathf.Pow(_incrementMoveSpeed, SaveGameController.Instance.SaveGameData.Score / _incrementMoveSpeedFrequency);

        if (_moveSpeed > _maxMoveSpeed || _debugMaxMoveSpeed)
        {
            _moveSpeed = _maxMoveSpeed;
        }

        // Animation speed runs from _runAnimationSpeed − 1 at base speed up to _runAnimationSpeed
        // at max speed, e.g. a value of 2 gives 1 to 2.
        _animator.speed = _runAnimationSpeed - ((_maxMoveSpeed - _moveSpeed) / _differenceInMinAndMaxSpeed);
    }


    /// <summary>
    /// Takes effect once per run because it stops movement first; obstacles reach it through
    /// OnTriggerEnter2D.
    /// </summary>
    public void Die()
    {
        if (_moving)
        {
            GameController.Instance.Vibrate();


            _moving = false;


            StopSlide();
            StopJump();

            DisableTrailRenderer();
            DisableTouch();


            // A first death offers a reward video for respawn; after a respawn, the game ends
            // after a delay equal to the slide rotation time.
            if (_hasRespawned == false)
            {
                _uiConfirm.RewardBasedVideoAdForRespawn();
            }
            else
            {
                Invoke("EndGame", _slideRotationSpeed);
            }
        }
    }


    /// <summary>
    /// Marks the respawn as used so the next death ends the game. It then resets the coin streak,
    /// returns the player to the start, regenerates platforms from the starting platform and places
    /// a new countdown.
    /// </summary>
    public void Respawn()
    {
        StopAllCoroutines();


        _hasRespawned = true;
        UnsuccessfulCoinCollection();


        StopSlide();
        StopJump();

        transform.position = _startingPositionVector3;

        _moving = false;


        PlatformManager.Instance.StopSpawning();
        PlatformManager.Instance.Clear();

        _moving = true;


        PlatformManager.Instance.StartSpawning();

        Instantiate(_countDownPrefab, _uiController.transform.GetChild(0));
    }


    public void EnableTrailRenderer()
    {
        // The prefab is chosen by the shop's TrailRendererIndex and parented to the player, then
        // shifted slightly behind it on local x.
        _activeTrailRendererGameObject = Instantiate(_trailRendererPrefabArray[_uiShop.TrailRendererIndex], transform);

        _activeTrailRendererGameObject.transform.DOLocalMoveX(-0.15f, 0);
    }

    public void DisableTrailRenderer()
    {
        Destroy(_activeTrailRendererGameObject);
    }


    /// <summary>
    /// Each collection extends the streak; reaching the threshold turns on OnFire and grows the
    /// multiplier display.
    /// </summary>
    public void SuccessfulCoinCollection()
    {
        ++_numberOfSuccessfulCoinCollections;
        _informationDisplayText.SuccessfulCoinCollectionText();


        if (_numberOfSuccessfulCoinCollections >= _numberOfSuccessfulCoinCollectionsBeforeOnFire)
        {
            _onFire = true;

            _scoreMultiplierDisplayTransform.DOScale(Vector3.one, _scoreMultiplierDisplayAnimationTime).SetEase(_scoreMultiplierDisplayAnimationEase).SetUpdate(true);
        }
    }

    /// <summary>
    /// Zeroes the streak, shrinks the multiplier display and clears OnFire.
    /// </summary>
    public void UnsuccessfulCoinCollection()
    {
        _numberOfSuccessfulCoinCollections = 0;

        _scoreMultiplierDisplayTransform.DOScale(Vector3.zero, _scoreMultiplierDisplayAnimationTime).SetEase(_scoreMultiplierDisplayAnimationEase).SetUpdate(true);

        _onFire = false;
    }


    private void HideSprites()
    {
        // Moves the player and starting platform instantly to y −1000, out of view; ShowSprites
        // restores the y values captured in Awake.
        transform.DOMoveY(-1000, 0).SetUpdate(true);

        _startingPlatformTransform.DOMoveY(-1000, 0).SetUpdate(true);
    }

    private void ShowSprites()
    {
        transform.DOMoveY(_startingPositionVector3.y, 0).SetUpdate(true);

        _startingPlatformTransform.DOMoveY(_startingPlatformPositionVector3.y, 0).SetUpdate(true);
    }


    public void PauseGame()
    {
        DisableTouch();


        DisableTrailRenderer();


        _uiController.UIPause();
    }

    /// <summary>
    /// Resuming only places a countdown under the UI controller's first child.
    /// </summary>
    public void ResumeGame()
    {
        Instantiate(_countDownPrefab, _uiController.transform.GetChild(0));
    }


    public void EnableTouch()
    {
        _touchEnabled = true;
    }
    public void DisableTouch()
    {
        _touchEnabled = false;
    }


    /// <summary>
    /// Reads handedness from save data; Move checks it on every touch.
    /// </summary>
    public void SetControlScheme()
    {
        _leftHandedControlScheme = SaveGameController.Instance.SaveGameData.LeftHanded;
    }
    #endregion
}
