/*
 * Tracks which window objects are open and switches the down panel and the background elements.
 * Windows report their open or closed state: every newly added window raises OnOpenWindow, while
 * OnCloseWindow fires only when a removal leaves none open. The static instance is set in Awake,
 * so other components can reach it only after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's UI: which windows are open, the down panel and the background elements that
/// windows hide.
/// </summary>
public class InterfaceController : MonoBehaviour
{
    public static InterfaceController instance;

    public Transform trashUITransform;
    public Transform worldCanvas;
    public NoGoldCloudBehaviour noGoldCloud;
    public GameObject downPanel;
    public GameObject[] backGroundElements = new GameObject[0];

    public event Action OnOpenWindow;
    public event Action OnCloseWindow;

    private readonly List<GameObject> openedWindows = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void RegisterOpenedValue(GameObject go, bool opened)
    {
        // The Contains guard makes a repeated open report do nothing, so each window is counted
        // once and raises no second event.
        if (opened && !openedWindows.Contains(go))
        {
            openedWindows.Add(go);
            if (OnOpenWindow != null) OnOpenWindow();
        }
        else if (!opened && openedWindows.Remove(go))
        {
            if (openedWindows.Count == 0 && OnCloseWindow != null) OnCloseWindow();
        }
    }

    public bool IsAnyWindowsOpened()
    {
        return openedWindows.Count > 0;
    }

    public void DownPanelShow(bool b)
    {
        downPanel.SetActive(true);
    }

    public void DownPanelHide(bool b)
    {
        downPanel.SetActive(false);
    }

    public void SetActiveBackGroundElements(bool active, Action onComplete)
    {
        foreach (var element in backGroundElements)
        {
            element.SetActive(active);
        }
        // onComplete runs synchronously after every element is switched; a null callback is
        // skipped.
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// A comic covers the screen, so the down panel goes away while it shows.
    /// </summary>
    public void OnChangeWindows()
    {
        downPanel.SetActive(false);
    }

    public void OnShow(WindowType type, GameObject go)
    {
        Debug.Log("Window shown: " + go.name);
    }

    public void OnHide(WindowType type, GameObject go)
    {
        Debug.Log("Window hidden: " + go.name);
    }
}
