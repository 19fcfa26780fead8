/*
 * Keeps an ordered list of tutorial steps and the step now in progress, starting at the first
 * entry when the scene starts. FinishTutorial moves on to the next entry only when it is given the
 * type of the current step, and clears the current step after the last one. Of the handlers, only
 * the TNT explosion one finishes a step; the rest only log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial scene: its steps are finished one after another by the actions they ask for.
/// </summary>
public class TutorialSceneController : Singleton<TutorialSceneController>
{
    public List<TutorialSceneEntry> steps = new List<TutorialSceneEntry>();
    public TutorialSceneEntry _currentTutorial;

    void Start()
    {
        // With an empty list there is no current step, so every FinishTutorial call returns at
        // once.
        _currentTutorial = steps.Count > 0 ? steps[0] : null;
    }

    public static void FinishTutorial(TutorialSceneTypes type)
    {
        var tutorial = Instance;
        // A type other than the current step's is ignored, so steps can only be finished in list
        // order.
        if (tutorial == null || tutorial._currentTutorial == null || tutorial._currentTutorial.type != type)
        {
            return;
        }
        Debug.Log("Tutorial step finished: " + type);
        // IndexOf compares entries by reference, so if one entry object sits in the list twice it
        // finds the first. With steps [LOW_FOOD, EXPLODE] and EXPLODE current, next is 2, which is
        // not below 2, so the current step becomes null.
        int next = tutorial.steps.IndexOf(tutorial._currentTutorial) + 1;
        tutorial._currentTutorial = next < tutorial.steps.Count ? tutorial.steps[next] : null;
    }

    public void OnSellItem()
    {
        Debug.Log("Tutorial: item sold");
    }

    public void OnTntUse()
    {
        Debug.Log("Tutorial: TNT used");
    }

    public void OnTntBuy()
    {
        Debug.Log("Tutorial: TNT bought");
    }

    public void OnExplodeTNT()
    {
        FinishTutorial(TutorialSceneTypes.EXPLODE);
    }

    public void OnStartGetItem()
    {
        Debug.Log("Tutorial: picking up an item");
    }

    public void OnGetItem(string guid)
    {
        Debug.Log("Tutorial: got item " + guid);
    }
}
