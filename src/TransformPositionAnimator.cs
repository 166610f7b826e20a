//-----------------------------------
// using
//-----------------------------------
// Default
using System.Collections;
using UnityEngine;
// Extension
using DG.Tweening;
using Sirenix.OdinInspector;


/// <summary>
/// Plays an out-and-back position tween on this object, once or in a loop, from a coroutine started
/// by StartAnimation. Each cycle moves toward a target, either an offset from the position captured
/// in Awake or an absolute position, then tweens back to that captured position. It then waits
/// until both tweens and a pause have elapsed. _animating keeps StartAnimation from stacking
/// coroutines until StopAnimation clears it.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Transform))]



public class TransformPositionAnimator : MonoBehaviour
{
    // Cache
    private new Transform transform;




    // Enum
    #region Enum
    public enum PositionType
    {
        FromCurrentPosition,
        ToAnimationPosition,
    }
    #endregion




    // Inspector
    [SerializeField] private PositionType _positionType;
    [SerializeField] private Ease _ease = Ease.OutSine;
    [Range(0.5f, 20f)] [SerializeField] private float _startDelay = 0.5f;
    [SerializeField] private float _duration = 0.2f;
    [SerializeField] private float _nextAnimationDelay = 1f;
    [SerializeField] private Vector2 _animationPosition;

    [SerializeField] private bool _animateOnStart;
    [SerializeField] private bool _repeat = true;




    // Self
    private Vector3 _sourcePosition;

    private bool _animating;

    private Coroutine _animationCoroutine;




    // Init
    private void Awake()
    {
        transform = base.transform;


        // Captured once, so later moves of the object do not change where each cycle returns.
        _sourcePosition = transform.position;
    }


    private void Start()
    {
        if (_animateOnStart)
        {
            StartAnimation();
        }
    }




    // Other
    #region Other
    [Button("Start Animation")]
    [DisableInEditorMode]
    public void StartAnimation()
    {
        if (_animating)
        {
            return;
        }


        _animationCoroutine = StartCoroutine(Animation());


        _animating = true;
    }


    [Button("Stop Animation")]
    [DisableInEditorMode]
    public void StopAnimation()
    {
        // Returns early if no coroutine has ever been started; otherwise it stops that coroutine
        // and lets StartAnimation run again.
        if (_animationCoroutine == null)
        {
            return;
        }


        StopCoroutine(_animationCoroutine);


        _animating = false;
    }
    #endregion




    // Extra
    private IEnumerator Animation()
    {
        yield return new WaitForSeconds(_startDelay);


        // Non-repeating mode plays one cycle, skips the loop and reaches StopAnimation.
        if (_repeat == false)
        {
            if (_positionType == PositionType.FromCurrentPosition)
            {
                Vector3 newTargetPosition = _sourcePosition;
                newTargetPosition.x += _animationPosition.x;
                newTargetPosition.y += _animationPosition.y;


                // The return tween is delayed by one duration so it starts as the outward tween
                // ends.
                transform.DOMove(newTargetPosition, _duration).SetEase(_ease);

                transform.DOMove(_sourcePosition, _duration).SetEase(_ease).SetDelay(_duration);
            }
            else if (_positionType == PositionType.ToAnimationPosition)
            {
                // The Vector2 converts to a Vector3 with z 0, so this mode also moves z to 0 on
                // the outward tween.
                transform.DOMove(_animationPosition, _duration).SetEase(_ease);

                transform.DOMove(_sourcePosition, _duration).SetEase(_ease).SetDelay(_duration);
            }


            // One cycle lasts two durations plus the pause; the defaults of 0.2 and 1 give 1.4
            // seconds.
            yield return new WaitForSeconds(_duration * 2 + _nextAnimationDelay);
        }

        // _repeat is read on each pass, so clearing it ends the loop after the current wait.
        while (_repeat)
        {
            if (_positionType == PositionType.FromCurrentPosition)
            {
                Vector3 newTargetPosition = _sourcePosition;
                newTargetPosition.x += _animationPosition.x;
                newTargetPosition.y += _animationPosition.y;


                transform.DOMove(newTargetPosition, _duration).SetEase(_ease);

                transform.DOMove(_sourcePosition, _duration).SetEase(_ease).SetDelay(_duration);
            }
            else if (_positionType == PositionType.ToAnimationPosition)
            {
                transform.DOMove(_animationPosition, _duration).SetEase(_ease);

                transform.DOMove(_sourcePosition, _duration).SetEase(_ease).SetDelay(_duration);
            }


            yield return new WaitForSeconds(_duration * 2 + _nextAnimationDelay);
        }


        StopAnimation();
    }
}
