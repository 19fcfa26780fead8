/*
 * Describes one buyable dog: its skeleton effects, dig and food anchor points, sound clips and
 * idle animations. Its purchase state comes from DogsController. The flag marking the default dog
 * makes it always available and the fallback choice.
 */
using System;
using UnityEngine;

public class DogAnimation : AbstractItem , IBuyAble
{
    public GameObject sleepAnimLeft;
    public GameObject sleepAnimRight;
	public GameObject leftJet;
	public GameObject rightJet;
	public Transform digDustSidePositionRight;
	public Transform digDustSidePositionLeft;
	public Transform digDustDownPosition;
    public Transform FoodPos;
    public Transform SoupPos;
	public bool defaultAnim;
    public string DogName;

    [Header("Звуки")]
	public AudioClip[] soundDeath;
	public AudioClip soundDontdig;
	public AudioClip soundDontdigDown;
	public AudioClip soundEatStart;
	public AudioClip soundEatIdle;
	public AudioClip soundEatEnd;
	public AudioClip[] fearIdle;
	public AudioClip[] scentIdle;
	public AudioClip[] sleepIdle;

    public IdleAnimationEntry[] IdleAnimations;
    public bool PiAnimationOverride;
    public IdleAnimationEntry PiAnimation;
    public AudioClip PiIdleSound;

    public bool AccRun;

    /// <summary>
    /// The GuidForObject component is looked up on the first call and cached in the inherited guid
    /// field, so later calls skip GetComponent.
    /// </summary>
    public string GetGuid()
    {
        if (guid == null)
		{
			guid = GetComponent<GuidForObject>();
		}

		return guid.ItemGUIDString;
    }

    public bool IsAvailableForUse()
    {
        // Defers to DogsController.IsBought, which treats the default dog as bought.
        return Singleton<DogsController>.Instance.IsBought(this);
    }
}

/// <summary>
/// Serializable so arrays of these pairs can be edited in the Unity inspector.
/// </summary>
[Serializable]
public class IdleAnimationEntry
{
    public string Animation;
    public AudioClip clip;
}
