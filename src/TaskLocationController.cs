using UnityEngine;

/// <summary>
/// The location's task: counts the task items found.
/// </summary>
public class TaskLocationController : Singleton<TaskLocationController>
{
    public GameObject stickerinProgress;
    public int foundItems;

    public void OnGetTaskItem()
    {
        foundItems++;
        Debug.Log("Task items: " + foundItems);
    }
}
