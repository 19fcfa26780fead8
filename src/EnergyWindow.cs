/*
 * Runs the window shown when energy runs out, with a countdown, an ad for free energy and an
 * in-app purchase for unlimited energy. Show and Hide play the window animations and ignore calls
 * while the same animation is already running. OnHide restores the lower panel and, unless the dog
 * sleeps, lets MultipleTrigger open its next window. Update refreshes the timer every frame and
 * hides the window once the time reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class EnergyWindow : AbstractWindow<EnergyWindow>
{
    public Text freeText;
    public Text PriceButton;
    public Text timer;
    public Text Mintext;
    public Animation windowAnimation;
    public Animation closeButtonAnimation;
    [SerializeField] private GameObject _freeEnergyButton;

    public EnergyWindow()
    {
        Singleton<EnergyWindow>.Instance = this;
    }

    public void GetFreeEnergy()
    {
        // The callback gets whether the ad succeeded. Only on success does it add energy through
        // AddEnergyByTime(9000), wake the dog and close the window.
        InGameAdController.ShowAd(b =>
        {
            if (b)
            {
                Singleton<EnergyController>.Instance.AddEnergyByTime(9000);
                Singleton<SleepController>.Instance.WakeUp();
                Hide();
            }
        }, InGameAdController.AD_SOURCES.GAMEBY_AD);
    }

    public void BuyUnlimEnergy()
    {
        BillingController.instance.BuyItem(Singleton<EnergyController>.Instance.iapObject.storeID);
    }

    protected override void ContinueShow()
    {
        gameObject.SetActive(true);
        // The clip is set before Play, and Sample applies its first frame at once. The free button
        // is hidden while the ad cooldown is active.
        windowAnimation.clip = windowAnimation["ShowEnergyWindow"].clip;
        windowAnimation.Play();
        closeButtonAnimation.Play("In");
        windowAnimation.Sample();
        
        if(InGameAdController.IsColdownActive(InGameAdController.AD_SOURCES.GAMEBY_AD))
        {
            _freeEnergyButton.SetActive(false);
        }
        else
        {
            _freeEnergyButton.SetActive(true);
        }
    }

    public override void Show()
    {
        // Ignored while the show animation is already playing, so repeated calls don't restart it.
        if (windowAnimation.isPlaying && windowAnimation.clip != null &&
            windowAnimation.clip.name == "ShowEnergyWindow")
        {
            return;
        }

        base.Show();
        
        InterfaceController.instance.DownPanelHide(false);
    }

    public override void Hide()
    {
        // The same guard applies to the hide animation, which starts only after base.Hide.
        if (windowAnimation.isPlaying && windowAnimation.clip != null &&
            windowAnimation.clip.name == "HideEnergyWindow")
        {
            return;
        }

        base.Hide();

        windowAnimation.clip = windowAnimation["HideEnergyWindow"].clip;
        windowAnimation.Play();
        closeButtonAnimation.Play("Out");
        windowAnimation.Sample();
    }

    public override void OnHide()
    {
        UIEvents.OnWindowHide.Call(this);
        
        InterfaceController.instance.RegisterOpenedValue(gameObject, false);
        
        InterfaceController.instance.DownPanelShow(false);

        // The next window is offered only while the dog is awake. The object is deactivated last,
        // after the panel state is restored.
        if (!Singleton<SleepController>.Instance.IsSleeping)
        {
            Singleton<MultipleTrigger>.Instance.TryOpenAfterWindow();
        }

        gameObject.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Timer and price are filled in on each activation, before the first Update runs.
        UpdateTimer(Singleton<EnergyController>.Instance.GetSecondsForTimer());
        PriceButton.text = BillingController.GetPrice(Singleton<EnergyController>.Instance.iapObject.storeID);
    }

    void Update()
    {
        UpdateTimer(Singleton<EnergyController>.Instance.GetSecondsForTimer());
    }

    public void UpdateTimer(float sec)
    {
        if (sec <= 0)
        {
            Hide();
            return;
        }

        // While the window is inactive, the timerResp countdown is shown instead if it is not
        // already visible.
        if (sec > 0 && !gameObject.activeSelf && !Singleton<EnergyController>.Instance.timerResp.gameObject.activeInHierarchy)
        {
            Singleton<EnergyController>.Instance.timerResp.Show();
        }

        if (sec <= 0 && gameObject.activeSelf && Singleton<EnergyController>.Instance.timerResp.gameObject.activeInHierarchy)
        {
            Singleton<EnergyController>.Instance.timerResp.Hide();
        }

        // Fractional seconds round up, so 12.3 displays as 13.
        if (sec % 1 != 0)
        {
            sec = sec - sec % 1 + 1;
        }

        // Here 3725 s gives hours 1, minutes 2 and seconds 5, shown as "1:02:05"; zero hours are
        // left out, and zero minutes too when there are no hours.
        int minutes = (int) sec/60;

        if (minutes != 0)
        {
            sec = sec%60;
        }

        int hours = minutes/60;
        if (hours != 0)
        {
            minutes = minutes%60;
        }

        string secondsText = sec.ToString();
        string minutesText = minutes.ToString();

        // Seconds and minutes are padded to two digits, so 65 s reads "01:05".
        if (secondsText.Length < 2)
        {
            secondsText = "0" + secondsText;
        }

        if (minutesText.Length < 2)
        {
            minutesText = "0" + minutes;
        }

        timer.text = (hours != 0 ? hours + ":" : string.Empty) +
                     (minutes != 0 || hours != 0 ? minutesText + ":" : string.Empty) +
                     secondsText;
    }
}
