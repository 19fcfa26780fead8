/*
 * Drives the dog's Spine skeleton. Awake instantiates the chosen skeleton under this object, and
 * Start subscribes to animation completion and shows idle. ShowAnimation plays one animation once
 * and stores a callback; OnComplete fires that callback once and clears it. Facing is set by
 * mirroring the skeleton's X scale.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Plays the dog's animations on the skeleton of the chosen dog.
/// </summary>
public class DogAnimator : MonoBehaviour
{
    public DogAnimations currentAnim;
    public SkeletonAnimation baseAnimations;
    public DogAnimation currentDogAnimation;

    private bool flipped;
    private Action<DogAnimations> onEnd;

    private static readonly Dictionary<DogAnimations, string> names = new Dictionary<DogAnimations, string>
    {
        { DogAnimations.Idle, "Idle" },
        { DogAnimations.FoodIsComing, "FoodIsComing" },
        { DogAnimations.FoodEnd, "FoodEnd" },
    };

    /// <summary>
    /// The chosen dog is put into the scene as the dog's skeleton.
    /// </summary>
    void Awake()
    {
        if (DogsController.currentSkeleton != null)
        {
            // Without a chosen skeleton, baseAnimations keeps its assigned value, and Start relies
            // on it being set.
            currentDogAnimation = Instantiate(DogsController.currentSkeleton);
            currentDogAnimation.transform.SetParent(transform, false);
            baseAnimations = currentDogAnimation.GetComponent<SkeletonAnimation>();
        }
    }

    void Start()
    {
        baseAnimations.state.Complete += OnComplete;
        ShowIdle(false);
    }

    public Dictionary<DogAnimations, string> _DogAnimationDictionary()
    {
        return names;
    }

    public void ShowAnimation(DogAnimations anim, Action<DogAnimations> onEnd, bool flipped)
    {
        currentAnim = anim;
        this.onEnd = onEnd;
        Flip(flipped);
        // Plays on track 0 with loop false, so the Complete event ends the animation and triggers
        // onEnd.
        baseAnimations.state.SetAnimation(0, names[anim], false);
    }

    public void ShowIdle(bool flipped)
    {
        currentAnim = DogAnimations.Idle;
        onEnd = null;
        Flip(flipped);
        // Setting AnimationName switches to idle; onEnd was cleared, so completions of idle invoke
        // nothing.
        baseAnimations.AnimationName = names[DogAnimations.Idle];
    }

    public bool FlippedNow()
    {
        return flipped;
    }

    private void Flip(bool flipped)
    {
        this.flipped = flipped;
        var scale = baseAnimations.transform.localScale;
        scale.x = flipped ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        baseAnimations.transform.localScale = scale;
    }

    private void OnComplete(TrackEntry entry)
    {
        if (entry.Animation.Name == names[DogAnimations.FoodIsComing])
        {
            DogFoodAnimLooper.Instance.OnFinishEatAnimation();
        }
        var callback = onEnd;
        // Cleared before invoking, so a callback that starts a new animation can set its own onEnd
        // without it being wiped.
        onEnd = null;
        if (callback != null)
        {
            callback(currentAnim);
        }
    }
}
