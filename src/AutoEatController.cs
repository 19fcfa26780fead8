/*
 * Decides when the dog eats on its own and runs the meal, paying for food with in-game money.
 * While the dog is inside the ComeHomeLowEnergyTrigger area (triggered), Update checks blocking
 * conditions, starts a progress-bar countdown fed by the vegetable controller's idle time, and
 * calls StartEat once it passes full. StartEat launches the Eat coroutine, which buys food in
 * one-second steps until the bar is nearly full or money runs out, then flags the vegetable
 * controller to sleep after eating. Leaving the trigger, opening a window, moving or dying cancels
 * the coroutine through StopAllCoroutines and clears isEating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using UnityEngine;
using ExEvent;
using Random = UnityEngine.Random;

public class AutoEatController : Singleton<AutoEatController> {

    public VegetableAutoSleepController vegetableAutoSleepController;

    [HideInInspector]
	public bool isEating;

	public DogAnimator DogAnimator;
	public DogBehaviour dogBehaviour;
	public DeathContoller deathController;
	public SleepController sleepController;

	public ProgressBarController progressBar;

	public float autoEatTimeout = 2.3f;
	public float autoEatValue = 0.01f;
	private int price = 10;

	public InterfaceController interfaceController;
	public MoneyController moneyController;
	public TouchBehaviour TouchBehaviour;

	public bool timerStarted;
	private bool interfaceWaiting;

    /// <summary>
    /// Assigns the singleton as soon as the object is constructed, so Instance is set before any
    /// Unity callback such as Awake runs.
    /// </summary>
    public AutoEatController()
    {
        Singleton<AutoEatController>.Instance = this;
    }

    public float xOffsetLeft = -0.356f;
	public float xOffestRight = 0.38f;
	public float yOffset = -0.324f;

	/// <summary>
	/// Price per unit of food, chosen by comparing the stored game version against two thresholds:
	/// below the first it is 2, below the second it is 0, otherwise 0.25. With 0 the payment
	/// branches in Eat are skipped.
	/// </summary>
	public static float FOOD_COST {
		get {

			if( DBController.Instance.GetGameVersion() < 2256 ) {
				return 2;
			}
			else if( DBController.Instance.GetGameVersion() < 2274 ) {
				return 0;
			}

			return 0.25f;
		}
	}


	/// <summary>
	/// Returns false while an automatic meal could start or is running: in the zone with affordable
	/// food, while eating, during the FoodEnd animation, or once the countdown has started.
	/// </summary>
	public bool CanSlowSleep()
	{
		if( triggered && CanEat() ) {
			return false;
		}

		if( isEating ) {
			return false;
		}

		if( this.DogAnimator.currentAnim == DogAnimations.FoodEnd ) {
			return false;
		}

		return !timerStarted;
	}

	/// <summary>
	/// On load, isEating is cleared, and MultipleTrigger, if present, is moved to the origin and
	/// straight back, so it ends where it was.
	/// </summary>
	[ExEventHandler( typeof(ApplicationEvents.OnLoad) )]
	public void InitByLocation( ApplicationEvents.OnLoad e )
	{
		isEating = false;

		if( MultipleTrigger.Instance == null ) {
			return;
		}

		Vector3 pos = MultipleTrigger.Instance.transform.position;
		MultipleTrigger.Instance.transform.position = Vector3.zero;
		MultipleTrigger.Instance.transform.position = pos;
	}

	public void OnDeath()
	{
		if( isEating ) {
			StopAllCoroutines();
			isEating = false;
		}
	}

	/// <summary>
	/// interfaceWaiting is seeded from the current window state because a window opened before
	/// enabling would not raise OnOpenWindow for this handler.
	/// </summary>
	private void OnEnable()
	{
		dogBehaviour.OnStateChange += DogBehaviourOnOnStateChange;
		interfaceController.OnOpenWindow += InstanceOnOnOpenWindow;
		interfaceController.OnCloseWindow += InstanceOnOnCloseWindow;
		interfaceWaiting = interfaceController.IsAnyWindowsOpened();
	}

	private void OnDisable()
	{
		dogBehaviour.OnStateChange -= DogBehaviourOnOnStateChange;
		interfaceController.OnOpenWindow -= InstanceOnOnOpenWindow;
		interfaceController.OnCloseWindow -= InstanceOnOnCloseWindow;
	}

	private void InstanceOnOnCloseWindow()
	{
		interfaceWaiting = false;
	}

	/// <summary>
	/// Any open window blocks the countdown in Update and cancels a meal in progress.
	/// </summary>
	private void InstanceOnOnOpenWindow()
	{
		interfaceWaiting = true;
		if( isEating ) {
			StopEat();
		}
	}

	/// <summary>
	/// Runs one meal: plays the start sound and the FoodIsComing animation, starts the food loop
	/// animation, then repeats a buy step every second until a stop condition ends the coroutine.
	/// </summary>
	private IEnumerator Eat()
	{
		isEating = true;

		bool warning = false;
		var startStartDate = UnbiasedTime.UtcNow();
		SoundsController.instance.StopRunSound();

		if( DogsController.currentSkeleton.soundEatStart != null ) {
			SoundsController.instance.PlaySound(DogsController.currentSkeleton.soundEatStart);
		}

        DogAnimator.baseAnimations.AnimationName = null;
        if (DogAnimator.baseAnimations.state != null)
        {
            DogAnimator.baseAnimations.state.ClearTrack(0);
        }
        DogAnimator.ShowAnimation (DogAnimations.FoodIsComing, delegate(DogAnimations animations) {
			DogBehaviour.instance.DelayedIdle();
		}, DogAnimator.FlippedNow());

		DogFoodAnimLooper.Instance.StartLoop();

        // Gives the food arrival animation two seconds before the first purchase.
        yield return new WaitForSeconds(2);

        bool isFirst = true;
        while( true ) {
            float barValue = FoodController.Instance.Bar.Value;
            float diffFilled = 0f;
            int price = 0;

            // At or below 75% of max the check quantity is max / FOOD_COST, otherwise the
            // remaining room. Example: max 100, value 50, cost 0.25 gives 400 units and a whole
            // cost of 100.
            if (FoodController.Instance.Value / FoodController.Instance.Upgrader.GetMaxValue() <= 0.75f)
            {
                diffFilled = FoodController.Instance.Upgrader.GetMaxValue() / FOOD_COST;
            }
            else
            {
                diffFilled = FoodController.Instance.Upgrader.GetMaxValue() - FoodController.Instance.Value;
            }

            float wholeCost = diffFilled * FOOD_COST;
            // Rounds the cost up: a whole cost of 12.25 truncates to 12, and because 12.25 > 12
            // the price becomes 13.
            price = (int)wholeCost;
            if (wholeCost > price) price++;

            if (barValue >= 0.95f || !moneyController.CanBuy(price)) {
				// A failure between 0.5 and 4 seconds after the meal started only sets warning,
				// which skips buying but keeps the loop running. Outside that window the meal
				// ends, and the no-gold cloud is shown once if the bar is not full.
				if( ( UnbiasedTime.UtcNow() - startStartDate ).TotalSeconds > 0.5 && ( UnbiasedTime.UtcNow() - startStartDate ).TotalSeconds <= 4 ) {
					warning = true;
				}
				else {
					if( InterfaceController.instance.noGoldCloud != null && !InterfaceController.instance.noGoldCloud.gameObject.activeSelf && showCloud && barValue < 0.95f) {
						InterfaceController.instance.noGoldCloud.Show(true);
	                    showCloud = false;
					}
	                
					isEating = false;
					DogFoodAnimLooper.Instance.StopLoop();
                    vegetableAutoSleepController.sleepAfterEat = true;
                    yield break;
				}
			}
			
			// The actual purchase recomputes the amount as the exact remaining room, ignoring the
			// 75% rule. Example: max 100, value 40, cost 0.25 gives 60 units for a price of 15.
			if( warning == false ) {
				
				diffFilled = 0f;
				price = 0;

				diffFilled = FoodController.Instance.Upgrader.GetMaxValue() - FoodController.Instance.Value;
				price = Mathf.CeilToInt( diffFilled * FOOD_COST );

				// When food is free, the affordability check and the payment are both skipped.
				if( ( FOOD_COST != 0 ) && !moneyController.CanBuy( price ) ) {
					if( ( UnbiasedTime.UtcNow() - startStartDate ).TotalSeconds > 0.5 && ( UnbiasedTime.UtcNow() - startStartDate ).TotalSeconds <= 4 ) {
						warning = true;
					}
					else {
						if( !InterfaceController.instance.noGoldCloud.gameObject.activeSelf && showCloud && barValue < 0.95f) {
							InterfaceController.instance.noGoldCloud.Show(true);
		                    showCloud = false;
						}
		                
						isEating = false;
						DogFoodAnimLooper.Instance.StopLoop();
						DogAnimator.ShowIdle( DogAnimator.FlippedNow() );
                        vegetableAutoSleepController.sleepAfterEat = true;
                        yield break;
					}
				}
				
				FoodController.Instance.AddFood(diffFilled, true, true);

                if ( FOOD_COST != 0 ) {
					moneyController.AddMoney(-price);
				}
				
				// isFirst is set once per meal, so progress is added on the first purchase only.
				if( isFirst ) {
					AchievementEvents.OnProgressAdd.Call( AchievementConditionTypes.MISK_EAT, 1 );
					isFirst = false;
				}
				else {
					isFirst = false;
				}
				
				if( FOOD_COST > 0 ) {
					moneyController.CreateMoneyAnimation(price.ToString());
				}

            }
			
			// Each loop step, including a step skipped by warning, finishes the LOW_FOOD tutorial
			// when a tutorial scene exists, and plays the eat-money sound when food costs money.
			if( TutorialSceneController.Instance ) {
				TutorialSceneController.FinishTutorial( TutorialSceneTypes.LOW_FOOD );
			}
			
			if( FOOD_COST != 0 ) {
				SoundsController.instance.PlaySoundSecondary( AudioTypes.DOG_EAT_MONEY );
			}

            yield return new WaitForSeconds(1);
		}
	}

    /// <summary>
    /// The food and soup spawn points come from the current dog animation. SoupPos may be null, and
    /// CreateMisk checks for that.
    /// </summary>
    public Transform miskTemplate
    {
        get
        {
            return DogAnimator.currentDogAnimation.FoodPos;
        }
    }

    public Transform soupTemplate
    {
        get
        {
            return DogAnimator.currentDogAnimation.SoupPos;
        }
    }

    public bool triggered
    {
        get
        {
            return _triggered;
        }
        set
        {
            _triggered = value;
        }
    }

    public bool _triggered = false;

    /// <summary>
    /// Spawns a single bowl when the animation has no soup position, otherwise a bowl with both
    /// food and soup transforms, then stops the DOG_EAT sound.
    /// </summary>
    public void CreateMisk()
	{
        if (soupTemplate == null)
            BowlSpawner.instance.SpawnBowl(miskTemplate.position, DogAnimator.FlippedNow(), miskTemplate.rotation);
        else
        BowlSpawner.instance.SpawnBowl(miskTemplate.position, soupTemplate.position, DogAnimator.FlippedNow(), miskTemplate.rotation, soupTemplate.rotation);
        SoundsController.instance.StopSound(AudioTypes.DOG_EAT);
	}

	/// <summary>
	/// Returns early when no meal is running, so any of the cancel paths can call it. It only
	/// switches to the idle animation if the dog is standing.
	/// </summary>
	public void StopEat()
	{
		if( !isEating ) {
			return;
		}
		isEating = false;
		progressBar.SetProgressBarActive(false);
		StopAllCoroutines();
		if( DogBehaviour.instance.state == MovementState.Stay ) {
            DogAnimator.ShowIdle(DogAnimator.FlippedNow());
        }
	}

	/// <summary>
	/// Entering the low-energy trigger marks the dog as in the eating zone and clears the timer
	/// flag. It is ignored in the tutorial or when MultipleTrigger is absent.
	/// </summary>
	public virtual void OnTriggerEnter2D(Collider2D other) {

		if( TutorialSceneController.Instance ) { // Skip if in tutorial
			return;
		}

		if( MultipleTrigger.Instance == null ) {
			return;
		}

		if( other.gameObject == ComeHomeLowEnergyTrigger.Instance.gameObject ) {
			this.timerStarted = false;
			this.triggered = true;
        }
	}

	/// <summary>
	/// Leaving the zone cancels everything: coroutines, the progress bar, the timer and a visible
	/// no-gold cloud. It also re-arms showCloud for the next visit, and unlike entering it also
	/// runs in the tutorial.
	/// </summary>
	public virtual void OnTriggerExit2D(Collider2D other) {
		if( MultipleTrigger.Instance == null ) {
			return;
		}

		if( other.gameObject == ComeHomeLowEnergyTrigger.Instance.gameObject ) {
			this.triggered = false;

			StopAllCoroutines();
			isEating = false;
			progressBar.SetProgressBarActive(false);
			timerStarted = false;
			if( InterfaceController.instance.noGoldCloud != null && InterfaceController.instance.noGoldCloud.gameObject.activeSelf ) {
				InterfaceController.instance.noGoldCloud.Hide();
			}
			showCloud = true;
		}
	}

	/// <summary>
	/// Only while in the zone, any movement state other than Stay interrupts a meal.
	/// </summary>
	private void DogBehaviourOnOnStateChange(MovementState movementState)
	{
		if( !this.triggered ) {
			return;
		}
		if( movementState != MovementState.Stay ) {
			if( isEating ) {
				StopEat();
			}
		}
	}

	/// <summary>
	/// Matches the first price calculation in Eat: returns false when the bar is at least 0.95 or
	/// the rounded-up price cannot be bought.
	/// </summary>
	public bool CanEat()
	{
		if( FoodController.Instance.Bar.Value >= 0.95f ) {
			return false;
		}

		float diffFilled = 0f;
		int price = 0;

		if (FoodController.Instance.Value / FoodController.Instance.Upgrader.GetMaxValue() <= 0.75f)
		{
			diffFilled = FoodController.Instance.Upgrader.GetMaxValue() / FOOD_COST;
		}
		else
		{
			diffFilled = FoodController.Instance.Upgrader.GetMaxValue() - FoodController.Instance.Value;
		}

		float wholeCost = diffFilled * FOOD_COST;
		price = (int)wholeCost;
		if (wholeCost > price) price++;

		if( !moneyController.CanBuy( price ) ) {
			return false;
		}

		return true;
	}

	private void Update()
	{
		if( !triggered ) {
			return;
		}
        
		// Any blocking condition hides a running timer, so StartTimer runs again once the blocker
		// clears.
		if( isEating || interfaceWaiting || dogBehaviour.state != MovementState.Stay || TouchBehaviour.downed || vegetableAutoSleepController.actionWasRegistered || !deathController.IsAlive || SleepController.Instance.IsSleeping || LoadingScreen.IS_LOADING_NOW ) {
			if( timerStarted ) {
				HideTimer();
			}
			return;
		}

        // Less than one second of idle time from the vegetable controller also hides the timer.
        if (vegetableAutoSleepController.GetVegetableSeconds() < 1)
        {
            if( timerStarted ) {
				HideTimer();
			}
			return;
        }
			
		if( !timerStarted ) {
			if( FoodController.Instance.Bar.Value >= 0.95f ) {
				return;
			}
			
			// The no-gold cloud is shown at most once until showCloud is reset on leaving the
			// zone.
			if( !CanEat() ) {
				if( !InterfaceController.instance.noGoldCloud.gameObject.activeSelf && showCloud) {
					InterfaceController.instance.noGoldCloud.Show(true);
                    showCloud = false;
                }
                return;
			}
			StartTimer();
		}

        // Progress is idle milliseconds over the timeout: with autoEatTimeout 2.3, 1150 ms gives
        // 0.5. The bar's delay share is subtracted before the test, so eating starts once the raw
        // value exceeds 1 by that share.
        float value = (float)vegetableAutoSleepController.GetVegetableMilliseconds() / (autoEatTimeout * 1000);
        progressBar.SetProgressBarValue(value, autoEatTimeout);

        value -= progressBar.delayTimeSeconds / progressBar.waitTime;

        if (value >= 1){
			StartEat();
		}
	}

	/// <summary>
	/// Rechecks isEating and CanEat, so outside callers cannot start a second coroutine or a meal
	/// that cannot be paid for.
	/// </summary>
	public void StartEat()
	{
		if( isEating || !CanEat() ) {
			return;
		}
		StartCoroutine(Eat());
		progressBar.SetProgressBarActive(false);
	}

	public void HideTimer()
	{
		if( progressBar != null ) {
			progressBar.SetProgressBarActive(false);
		}
		timerStarted = false;
	}

	/// <summary>
	/// Shows the bar at zero and sets timerStarted, which Update uses to call this only once per
	/// countdown.
	/// </summary>
	private void StartTimer()
	{
		progressBar.SetProgressBarActive(true);
		progressBar.SetProgressBarValue(0, -1);
		timerStarted = true;
    }

    /// <summary>
    /// Limits the no-gold cloud to one showing per stay. It is cleared when the cloud is shown and
    /// set again in OnTriggerExit2D.
    /// </summary>
    private bool showCloud = true;
}
