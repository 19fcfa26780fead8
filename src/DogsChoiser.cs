/*
 * Runs the main-menu dog picker, with two Spine skeletons that take turns as the centred dog and
 * the incoming one. DogsController.Init awaits Init, which fills the skeleton and sets up the
 * button. Button clicks and horizontal swipes both go to ClickNextButton, which picks the
 * neighbouring dog and slides it in through ChangeDog. blockedClick stays true until Init ends and
 * during each slide, which blocks clicks, swipes, StartGame and price-refresh updates. The action
 * button starts the game for a bought dog and opens the store purchase otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SmartLocalization.Editor;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Animation = UnityEngine.Animation;
using Object = System.Object;

public class DogsChoiser : Singleton<DogsChoiser>
{
    /// <summary>
    /// After each slide, ChangeDog swaps these two references, so currentDog always names the
    /// skeleton at the centre.
    /// </summary>
    public SkeletonAnimation currentDog;
    public SkeletonAnimation nextDog;
    public Transform centerPosition;
    public Transform rightPosition;
    public Transform leftPosition;
    public LocalizedText dogName;
    public LocalizedText buttonText;
    public Animation rightButtonAnimation;
    public Animation leftButtonAnimation;

    private DogAnimation currentDogAnimation;

    [SerializeField] private Font _fontText, _fontPrice;
    private const string NO_PRICE_TEXT = "-";
    /// <summary>
    /// Once set, StartAutoWaitPrice starts no further price waits.
    /// </summary>
    private Coroutine waitPrice;

    public DogsChoiser()
    {
        Singleton<DogsChoiser>.Instance = this;
    }

    public GameObject bgBlocker;

    void Start()
    {
        BillingController.OnChangePurchaisenowProperty += OnChangePurchaisenowProperty;
    }

    private void OnDestroy()
    {
        BillingController.OnChangePurchaisenowProperty -= OnChangePurchaisenowProperty;
    }

    /// <summary>
    /// While a purchase is running the blocker covers the menu. When it ends, the button is
    /// refreshed so a newly bought dog shows the start text instead of its price.
    /// </summary>
    private void OnChangePurchaisenowProperty(bool b)
    {
        bgBlocker.SetActive(b);
        if (!b)
        {
            InitButton();
        }
    }

    /// <summary>
    /// Before the chosen dog is set, every other dog's skeleton is loaded into currentDog with its
    /// Idle loop, one per frame.
    /// </summary>
    public IEnumerator Init()
    {
        currentDogAnimation = DogsController.GetDog();

        foreach (var anim in DogsController.GetDogs())
        {
            if (currentDogAnimation == anim)
            {
                continue;
            }
            currentDog.skeletonDataAsset = anim.gameObject.GetComponent<SkeletonAnimation>().skeletonDataAsset;
            currentDog.Initialize(true);
            currentDog.state.SetAnimation(0, "Idle", true);
            yield return null;
        }

        SetDog(currentDogAnimation, currentDog);
        dogName.gameObject.GetComponent<Text>().text = currentDogAnimation.DogName;
        InitButton();

        blockedClick = false;
    }

    private bool blockedClick = true;

    public void ClickNextButton(bool rightbutton)
    {
        ClickNextButton(rightbutton, true);
    }

    public void ClickNextButton(bool rightbutton, bool withAnim)
    {
        if (blockedClick)
        {
            return;
        }

        // Clicks are also ignored while the button's parent is scaled below 0.9 on y.
        if (buttonText.transform.parent.localScale.y < 0.9f)
        {
            return;
        }

        // The direction is inverted before use. A right click passes false, so GetNextDog moves to
        // the next index and the new dog slides in from the left.
        rightbutton = !rightbutton;

        currentDogAnimation = DogsController.GetNextDog(rightbutton, currentDogAnimation);

        SetDog(currentDogAnimation, nextDog);
        StartCoroutine(ChangeDog(rightbutton));

        if (withAnim)
        {
            if (!rightbutton)
            {
                rightButtonAnimation.Play("universalClickButton");
            }
            else
            {
                leftButtonAnimation.Play("universalClickButton");
            }
        }
    }

    /// <summary>
    /// t grows by 3.5 times the unscaled frame time, so a slide takes about 0.29 s and still runs
    /// when Time.timeScale is 0. Positions are snapped to their ends afterwards, because t stops
    /// just past 1.
    /// </summary>
    private IEnumerator ChangeDog(bool fromRight)
    {
        blockedClick = true;
        var startPosNewDog = fromRight ? rightPosition.transform.localPosition : leftPosition.localPosition;
        var endPosCurrentDog = !fromRight ? rightPosition.transform.localPosition : leftPosition.localPosition;
        var t = 0f;
        while (t <= 1)
        {
            t += Time.unscaledDeltaTime * 3.5f;
            nextDog.transform.localPosition = Vector3.Lerp(startPosNewDog, centerPosition.localPosition, t);
            currentDog.transform.localPosition = Vector3.Lerp(centerPosition.localPosition, endPosCurrentDog, t);
            yield return null;
        }

        nextDog.transform.localPosition = centerPosition.localPosition;
        currentDog.transform.localPosition = endPosCurrentDog;

        var tempDog = nextDog;
        nextDog = currentDog;
        currentDog = tempDog;

        dogName.gameObject.GetComponent<Text>().text = currentDogAnimation.DogName;
        InitButton();
        blockedClick = false;
    }

    /// <summary>
    /// The parameter shadows the field of the same name. Each used wear first clears the slots
    /// listed in disableIfUsing, then sets its own attachment on RealSlot.
    /// </summary>
    private void SetDog(DogAnimation dogAnimation, SkeletonAnimation currentDog)
    {
        currentDog.skeletonDataAsset = dogAnimation.GetComponent<SkeletonAnimation>().skeletonDataAsset;
        currentDog.Initialize(true);
        currentDog.state.SetAnimation(0, "Idle", true);

        foreach (var wear in Singleton<DogsController>.Instance.usedWears)
        {
            if (wear.disableIfUsing != null && wear.disableIfUsing.Any())
            {
                for (int i = 0; i < wear.disableIfUsing.Length; i++)
                {
                    currentDog.skeleton.SetAttachment(wear.disableIfUsing[i], null);
                }
            }

            currentDog.skeleton.SetAttachment(wear.RealSlot, wear.attach);
        }
    }

    /// <summary>
    /// A bought dog shows the localized start key in the text font. Otherwise the button shows the
    /// dog's store price in the price font.
    /// </summary>
    private void InitButton()
    {
        if (currentDogAnimation.IsAvailableForUse())
        {
            buttonText.SetKey("MainMenu.StartGame");
            buttonText.GetComponent<Text>().font = _fontText;
        }
        else
        {
            buttonText.textObject.text = GetPriceText(currentDogAnimation.storeID);
            buttonText.GetComponent<Text>().font = _fontPrice;
        }
    }

    /// <summary>
    /// Returns "-" while the billing prices are unavailable, and starts a coroutine that refreshes
    /// the button once they arrive.
    /// </summary>
    public string GetPriceText(string id)
    {
        if (!BillingController.CanGetPrice())
        {
            StartAutoWaitPrice();
            return NO_PRICE_TEXT;
        }
        return BillingController.GetPrice(id);
    }

    private void StartAutoWaitPrice()
    {
        if (waitPrice != null)
        {
            return;
        }
        waitPrice = StartCoroutine(WaitPrice());
    }

    private IEnumerator WaitPrice()
    {
        while (!BillingController.CanGetPrice())
        {
            yield return null;
        }

        // The refresh is skipped during a slide or Init, since both call InitButton when they
        // finish.
        if (blockedClick)
        {
            yield break;
        }

        InitButton();
    }

    public void StartGame()
    {
        if (blockedClick)
        {
            return;
        }

        // A dog that is not bought starts a store purchase instead. The button updates later,
        // through the purchase-state callback.
        if (!currentDogAnimation.IsAvailableForUse())
        {
            BillingController.instance.BuyItem(currentDogAnimation.storeID);
            return;
        }
        Singleton<DogsController>.Instance.SetChoisedDog(currentDogAnimation);
        Singleton<MainMenuWindow>.Instance.StartLoad();
    }

    #region DragLogic

    int TouchCounts()
    {
        return Input.touches.Length;
    }

    bool IsTouchEnded()
    {
        if (TouchCounts() <= 0) return false;
        return Input.GetTouch(0).phase == TouchPhase.Ended;
    }

    /// <summary>
    /// Unlike IsTouchEnded this does not check the touch count, so Update checks it before calling.
    /// </summary>
    bool IsTouchStarted()
    {
        return Input.GetTouch(0).phase == TouchPhase.Began;
    }

    Vector2 GetTouchPos()
    {
        return Input.GetTouch(0).position;
    }

    private Vector2 startPosition;
    private float startTime;
    private bool waitPointUp;

    /// <summary>
    /// A touch that begins off UI elements records its start. When it ends, a horizontal travel
    /// over a fifth of the screen width switches dogs without the button animation. On a
    /// 1080-pixel-wide screen that threshold is 216 pixels.
    /// </summary>
    private void Update()
    {
        if (blockedClick || Singleton<MainMenuWindow>.Instance.waitCloseTrigger)
        {
            return;
        }

        if (waitPointUp)
        {
            if (IsTouchEnded())
            {
                // A touch ending over a UI element is ignored and waitPointUp stays set, so a
                // button tap is not read as a swipe.
                if (Input.touchCount > 0)
                {
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        return;
                    }
                }

                var endPosition = GetTouchPos();
                Vector2 tempDir = endPosition - startPosition;

                var selectionLenght = Mathf.Sqrt(Mathf.Pow(tempDir.x, 2f) + Mathf.Pow(tempDir.y, 2f));
                var angle = Mathf.Atan(tempDir.y / tempDir.x);
                angle *= Mathf.Rad2Deg;

                var dt = Time.time - startTime;
                var speed = selectionLenght / dt;

                waitPointUp = false;

                if (Mathf.Abs(tempDir.x) > Screen.width / 5f)
                {
                    ClickNextButton(tempDir.x > 0, false);
                }
            }
        }

        if (TouchCounts() > 0)
        {
            if (IsTouchStarted())
            {
                if (Input.touchCount > 0)
                {
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        return;
                    }
                }

                startPosition = GetTouchPos();
                startTime = Time.time;
                waitPointUp = true;
            }
        }
    }

    #endregion
}
