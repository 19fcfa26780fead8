using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The dog in the location: whether it stays or moves (its movement code moves the transform),
/// and its position for this frame.
/// </summary>
public class DogBehaviour : MonoBehaviour
{
    public static DogBehaviour instance;
    public static Vector3 DOG_POS_IN_CURRENT_FRAME;

    public Rigidbody2D rigidbody2D;

    public event Action<MovementState> OnStateChange;

    private MovementState _state = MovementState.Stay;
    private Vector3 lastPosition;

    public MovementState state
    {
        get { return _state; }
        private set
        {
            if (_state == value)
            {
                return;
            }
            _state = value;
            if (OnStateChange != null)
            {
                OnStateChange(value);
            }
        }
    }

    void Awake()
    {
        instance = this;
        rigidbody2D = GetComponent<Rigidbody2D>();
        lastPosition = transform.position;
    }

    void Update()
    {
        DOG_POS_IN_CURRENT_FRAME = transform.position;
        state = Vector3.Distance(lastPosition, transform.position) > 0.001f ? MovementState.Run : MovementState.Stay;
        lastPosition = transform.position;
    }

    /// <summary>
    /// Shows the idle animation on the next frame, after the current animation has ended.
    /// </summary>
    public void DelayedIdle()
    {
        StartCoroutine(DelayedIdleCoroutine());
    }

    private IEnumerator DelayedIdleCoroutine()
    {
        yield return null;
        var animator = GetComponent<DogAnimator>();
        animator.ShowIdle(animator.FlippedNow());
    }
}
