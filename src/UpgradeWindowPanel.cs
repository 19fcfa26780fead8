/*
 * Holds a level that indexes a table of values, and saves the level as a string parameter under
 * 3000 plus the key passed to Load. Load must run before Save or Upgrade so they write to the
 * right parameter; Upgrade raises the level by one, caps it at the last table index, saves, then
 * raises OnUpgrade.
 */
using System;

/// <summary>
/// An upgrade of one of the dog's parameters: its level gives the maximum value.
/// </summary>
public class UpgradeWindowPanel : UnityEngine.MonoBehaviour
{
    public const int SAVE_ID = 3000;

    public float[] values = { 10 };
    public int level;

    private int key;

    public event Action OnUpgrade;

    public float GetMaxValue()
    {
        // A level past the table uses the last value: with values {10, 20, 30} and level 5, the
        // index is min(5, 2) = 2, giving 30.
        return values[Math.Min(level, values.Length - 1)];
    }

    public void Load(int key)
    {
        this.key = key;
        var data = DBController.Instance.GetParamData(SAVE_ID + key);
        if (data != null)
        {
            level = int.Parse(data.StringValue);
        }
    }

    public void Save()
    {
        var data = DBController.Instance.GetParamData(SAVE_ID + key) ?? new DBParametrData(SAVE_ID + key);
        data.StringValue = level.ToString();
        DBController.Instance.AddObject(data, false);
    }

    public void Upgrade()
    {
        level = Math.Min(level + 1, values.Length - 1);
        Save();
        if (OnUpgrade != null)
        {
            OnUpgrade();
        }
    }
}
