using System;

/// <summary>
/// A scroll item with an action, e.g. restoring energy.
/// </summary>
public class ActionScrollBehaviour : AbstractItem
{
    [Flags]
    public enum ActionScrollTypes
    {
        ENERGY = 1,
    }

    public ActionScrollTypes type;
}
