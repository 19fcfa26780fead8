/*
 * Component that holds an achievement's conditions, flags for how progress is shown, set or
 * compared, and a unique id.
 */
using UnityEngine;

public class AchievementData : MonoBehaviour
{
	public AchievementCondition[] conditions;

	public int numberInGameCenter;

	public bool ShowAsBool;

	public bool SetInsteadOfAddProgress;
	public bool LowInsteadOfHightProgress;

	[UniqueIdentifier] public string Guid;
}
