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
/// Plays an out-and-back scale tween on this object, once or repeatedly, through a coroutine
/// started by StartAnimation. Each cycle scales x and y to _animationScale and then back to the
/// scale captured in Awake, keeping z unchanged. It then waits for both tweens plus a pause.
/// Starting and stopping use the same _animating guard as the position animator.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Transform))]



public class TransformScaleAnimator : MonoBehaviour
{
    // Cache
    private new Transform transform;




    // Inspector
    [SerializeField] private Ease _ease = Ease.OutSine;
    [Range(0.5f, 20f)] [SerializeField] private float _startDelay = 0.5f;
    [SerializeField] private float _duration = 0.2f;
    [SerializeField] private float _nextAnimationDelay = 1f;
    /// <summary>
    /// Target x and y scale; the default of 1 leaves an object already at unit scale visibly
    /// unchanged.
    /// </summary>
    [SerializeField] private Vector2 _animationScale = new Vector2(1, 1);

    [SerializeField] private bool _animateOnStart;
    [SerializeField] private bool _repeat = true;




    // Self
    private Vector3 _sourceScale;

    private bool _animating;

    private Coroutine _animationCoroutine;




    // Init
    private void Awake()
    {
        transform = base.transform;


        // Captured once, and every cycle returns to this scale.
        _sourceScale = transform.localScale;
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


        // Without repeat, one cycle runs, the loop is skipped and the coroutine ends by calling
        // StopAnimation.
        if (_repeat == false)
        {
            transform.DOScale(new Vector3(_animationScale.x, _animationScale.y, _sourceScale.z), _duration).SetEase(_ease);

            transform.DOScale(new Vector3(_sourceScale.x, _sourceScale.y, _sourceScale.z), _duration).SetEase(_ease).SetDelay(_duration);


            yield return new WaitForSeconds(_duration * 2 + _nextAnimationDelay);
        }

        while (_repeat)
        {
            transform.DOScale(new Vector3(_animationScale.x, _animationScale.y, _sourceScale.z), _duration).SetEase(_ease);

            transform.DOScale(new Vector3(_sourceScale.x, _sourceScale.y, _sourceScale.z), _duration).SetEase(_ease).SetDelay(_duration);


            // Cycle length is 2 × _duration + _nextAnimationDelay, e.g. 1.4 seconds with the
            // defaults.
            yield return new WaitForSeconds(_duration * 2 + _nextAnimationDelay);
        }


        StopAnimation();
    }
}
