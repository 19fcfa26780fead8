/*
 * When the player enters, the listed windows are queued in order and opened one at a time.
 * TryOpenAfterWindow shows the next only while no window is open, so it must be called again after
 * each one closes. Leaving clears the queue.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The home trigger: when the dog comes home, its windows open one after another.
/// </summary>
public class MultipleTrigger : Singleton<MultipleTrigger>
{
    public List<MonoBehaviour> windows = new List<MonoBehaviour>();

    private readonly Queue<IWindow> pending = new Queue<IWindow>();

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() == null)
        {
            return;
        }
        pending.Clear();
        foreach (var window in windows)
        {
            // The cast throws if a listed component does not implement IWindow.
            pending.Enqueue((IWindow)window);
        }
        TryOpenAfterWindow();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() != null)
        {
            pending.Clear();
        }
    }

    public void TryOpenAfterWindow()
    {
        if (pending.Count == 0 || InterfaceController.instance.IsAnyWindowsOpened())
        {
            return;
        }
        pending.Dequeue().Show();
    }
}
