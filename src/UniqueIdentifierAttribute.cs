using UnityEngine;

/// <summary>
/// Marks a string field whose value must be unique among all objects of its kind.
/// </summary>
public class UniqueIdentifierAttribute : PropertyAttribute
{
}
