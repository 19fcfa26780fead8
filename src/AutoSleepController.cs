/*
 * Puts the dog to sleep autoSleepTimeout seconds after entering the kennel collider, after eating,
 * or on an outside call. AutoSleep waits, then starts a blocked sleep only if AutoEatController is
 * not eating. Leaving the kennel stops every pending coroutine, which cancels the countdown.
 */
using System.Collections;
using UnityEngine;

public class AutoSleepController : Singleton<AutoSleepController> {

    public Collider2D kennelCollider;

    public DogAnimator dogAnimator;

    public float autoSleepTimeout = 30;
	public float autoSleepValue = 0.01f;

    public AutoSleepController()
    {
        Singleton<AutoSleepController>.Instance = this;
    }

    private void Awake()
    {
    }

	/// <summary>
	/// Yields a single frame and does nothing else.
	/// </summary>
	private IEnumerator Sleep()
	{
		yield return null;
	}

	private IEnumerator AutoSleep()
	{

		yield return new WaitForSeconds(autoSleepTimeout);

		if( !AutoEatController.Instance.isEating ) {
			SleepController.Instance.StartBlockedSleep();
			StartCoroutine("Sleep");
		}
	}

	public void SleepAfterEat()
	{
		StartCoroutine("AutoSleep");
	}

	public virtual void OnTriggerEnter2D(Collider2D other) {
		if (other == kennelCollider) {
			StartCoroutine("AutoSleep");
		}
	}

	public virtual void OnTriggerExit2D(Collider2D other) {
		if (other == kennelCollider) {
			StopAllCoroutines();
		}
	}

	public void StartCoroutineAutoSleep()
    {
        StartCoroutine("AutoSleep");
    }
}
