/*
 * Serializable data for one achievement condition: its type, target progress, override flag,
 * related item, platform id and the items and counts awarded.
 */
using UnityEngine;

[System.Serializable]
public class AchivementAwardEntry {

    public AbstractItem item;

    /// <summary>
    /// Editable in the inspector but readable from code only through countSize.
    /// </summary>
    [SerializeField]
    private int count;    
    public int countSize
    {
        get
        {
            return count;
        }
    }
}

[System.Serializable]
public class AchievementCondition {
	public AchievementConditionTypes type;
	public int maxProgress;
	public AchivementAwardEntry[] award;
	public bool overrideTask;
	public AbstractItem item;
	public string AndroidID;
    public bool CanGetPreviousProgress;
}
