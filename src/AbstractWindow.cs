/*
 * Base for singleton UI windows. Show checks blockers, stops auto-eat and registers the window as
 * open. It then either hands ContinueShow to SetActiveBackGroundElements or, while sleeping, calls
 * it at once. OnHide restores the background, unregisters the window and lets MultipleTrigger open
 * a waiting window. While enabled the window is reparented under noTrashParent and stretched to
 * fill it. On disable it moves to the interface controller's trash transform after 0.1 s, and
 * re-enabling cancels that move.
 */
using UnityEngine;
using SmartLocalization.Editor;

public abstract class AbstractWindow<T> : Singleton<T> , IWindow {

    public Transform noTrashParent;
    public WindowType type;
    public bool IsJustPopup;
    public Vector3 scale;

    public AudioTypes openSound = AudioTypes.NONE;
    public AudioTypes closeSound = AudioTypes.NONE;
    
    protected AbstractWindow()
    {
    }

    public virtual bool IsPopupCanvasPopup()
    {
        return true;
    }

	protected abstract void ContinueShow();

    /// <summary>
    /// val is true when the app goes to background. The early returns keep the window open while
    /// the social flag, an ad or a purchase is active.
    /// </summary>
    public virtual void OnApplicationPause(bool val)
    {
        if (SocialWindowsController.IS_FB_OPENED)
        {
            return;
        }

		if (InGameAdController.IsADShowing() || BillingController.PurchaseNow )
        {
            return;
        }

		// Force-closes on pause: unregisters the window, shows the down panel, raises OnWindowHide
		// through OnForceClose and deactivates the object.
		if (val) {
            InterfaceController.instance.RegisterOpenedValue(gameObject, false);
            VegetableAutoSleepController.instance.RegisterAction(false);
            InterfaceController.instance.DownPanelShow(true);
            InterfaceController.instance.RegisterOpenedValue(this.gameObject, false);
            SoundsController.instance.OnWindoworPauseClose(false);
            OnForceClose();
            gameObject.SetActive (false);
		}
    }

    protected virtual void OnForceClose()
    {
        SoundsController.instance.OnWindoworPauseClose(false);
        UIEvents.OnWindowHide.Call(this);
    }

    /// <summary>
    /// Does nothing if item-panel blocking is on or any window is already registered as open, so
    /// this path never stacks two windows.
    /// </summary>
    public virtual void Show()
    {
        if (ItemPanelController.blockAnything)
        {
            return;
        }

        if (InterfaceController.instance.IsAnyWindowsOpened())
        {
            return;
        }

        Singleton<AutoEatController>.Instance.StopEat();
        SoundsController.instance.OnWindowOrPauseOpen(false);
        InterfaceController instance = InterfaceController.instance;
        if (!Singleton<SleepController>.Instance.IsSleeping)
        {
            instance.SetActiveBackGroundElements(false, ContinueShow);
            instance.RegisterOpenedValue(gameObject, true);
        }
        else
        {
            instance.RegisterOpenedValue(gameObject, true);

            ContinueShow();
        }
        VegetableAutoSleepController.instance.RegisterAction(false);

        if (openSound != AudioTypes.NONE)
        {
            SoundsController.instance.PlaySoundUI(openSound, 0f);
        }
    }

    /// <summary>
    /// Hide only handles sounds. Background restoration and unregistration happen in OnHide.
    /// </summary>
    public virtual void Hide()
    {
        if(LoadingScreen.IS_LOADING_NOW)
        {
            // Игнорируем вызовы из загрузочного окна
            return;
        }

        SoundsController.instance.OnWindoworPauseClose(false);

        if (closeSound != AudioTypes.NONE)
        {
            SoundsController.instance.PlaySoundUI(closeSound, 0f);
        }


    }

    public virtual void OnHide()
    {
        var inst = InterfaceController.instance;
        inst.SetActiveBackGroundElements(true, null);
        inst.RegisterOpenedValue(gameObject, false);

        VegetableAutoSleepController.instance.RegisterAction(false);
        

        Singleton<MultipleTrigger>.Instance.TryOpenAfterWindow();
        UIEvents.OnWindowHide.Call(this);
    }

    public virtual void OnEnable() {
        UIEvents.OnWindowShow.Call(this);
        MoveFromTrash();
    }




    public virtual void OnDisable()
    {
        MoveTrash();
    }

    /// <summary>
    /// Deferred through Invoke by method name, so DisableThis must keep that exact name.
    /// MoveFromTrash cancels the move when the window comes back within 0.1 s.
    /// </summary>
    public void MoveTrash()
    {
        if (noTrashParent == null) {
            return;
        }
        Invoke("DisableThis", 0.1f);
    }

    public void MoveFromTrash()
    {
        if (noTrashParent == null) {
            return;
        }

        CancelInvoke("DisableThis");

        transform.SetParent (noTrashParent);
        transform.localScale = scale;
        RectTransform rt = GetComponent<RectTransform> ();

        // Anchors 0..1 with a zero sizeDelta and position make the RectTransform fill
        // noTrashParent exactly.
        rt.localPosition = Vector3.zero;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;

        InterfaceController.instance.OnShow(type, gameObject);
    }

    void DisableThis()
    {
        transform.SetParent (InterfaceController.instance.trashUITransform);
        InterfaceController.instance.OnHide(type, gameObject);
    }
}
