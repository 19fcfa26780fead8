using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Depth-first search of the whole hierarchy under target for a child with the given name.
    /// </summary>
    public static Transform Search(this Transform target, string name)
    {
        if (target.name == name)
        {
            return target;
        }
        for (int i = 0; i < target.childCount; i++)
        {
            var found = target.GetChild(i).Search(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
