/*
 * Holds the dog's "food is coming" Spine animation in a loop between two frames while food is
 * served. It plays the eating sounds and spawns a leftover item when the eating ends. StartLoop
 * enables it, and Update does the looping only while that animation runs. StopLoop lets the clip
 * run past the loop end, and OnFinishEatAnimation disables the component.
 */
using UnityEngine;

[RequireComponent(typeof(DogAnimator))]
public class DogFoodAnimLooper : Singleton<DogFoodAnimLooper>
{
    private DogAnimator animator;
    public int startLoopFrame;
    public int endLoopFrame;
    private float startTime;
    private float endTime;
    private bool loop;
    private bool firstLoop;
    private bool spawnMisk;
    private bool endSound;

    public DogFoodAnimLooper()
    {
        Singleton<DogFoodAnimLooper>.Instance = this;
    }

    private void Start()
    {
        animator = GetComponent<DogAnimator>();
        // Frame numbers become seconds at 30 frames per second, so frame 45 gives 1.5 s of track
        // time.
        startTime = startLoopFrame / 30f;
        endTime = endLoopFrame / 30f;
        enabled = false;
    }
    private void Update()
    {
        if (animator.baseAnimations.AnimationName == animator._DogAnimationDictionary()[DogAnimations.FoodIsComing])
        {
            // While looping, passing endTime rewinds the track to startTime. After StopLoop the
            // clip runs on, and the end sound plays once, guarded by endSound.
            if (animator.baseAnimations.state.GetCurrent(0).TrackTime >= endTime)
            {
                if (loop)
                {
                    animator.baseAnimations.state.GetCurrent(0).TrackTime = startTime;
                }
                else
                {
                    if (endSound && DogsController.currentSkeleton.soundEatEnd != null)
                    {
                        SoundsController.instance.PlaySound(DogsController.currentSkeleton.soundEatEnd);
                        endSound = false;
                    }
                }
            }
            // The first time the track reaches startTime, a leftover is marked for spawning and
            // the idle eating sound starts.
            if (firstLoop && animator.baseAnimations.state.GetCurrent(0).TrackTime >= startTime)
            {
                spawnMisk = true;
                firstLoop = false;

                if (DogsController.currentSkeleton.soundEatIdle != null)
                {
                    SoundsController.instance.PlaySound(DogsController.currentSkeleton.soundEatIdle, true);
                }
            }
        }
    }
    public void OnFinishEatAnimation()
    {
        enabled = false;
        // CreateMisk runs only if the loop start was reached since the last StartLoop.
        if (spawnMisk)
        {
            Singleton<AutoEatController>.Instance.CreateMisk();
            spawnMisk = false;
        }
    }

    public void StartLoop()
    {
        loop = true;
        enabled = true;
        firstLoop = true;
        spawnMisk = false;
        endSound = true;
    }

    public void StopLoop()
    {
        loop = false;
    }
}
