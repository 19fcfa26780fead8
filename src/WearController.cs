using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The dog's wears: which are bought and which are worn, saved as parameter 1900.
/// </summary>
public class WearController : Singleton<WearController>
{
    public const int WEAR_SAVE_ID = 1900;

    [Serializable]
    public class WearSaveData
    {
        public string guid;
        public WearState state;
    }

    public event Action<string, WearState, WearState> OnWearChange;

    public WearBehaviour GetWearBehaviour(string guid)
    {
        return DogsController.Instance.wears.FirstOrDefault(w => w.ItemGUIDString == guid);
    }

    /// <summary>
    /// When the game scene starts, each wear worn in the save (as the menu read it) is announced
    /// once as being put on.
    /// </summary>
    void Start()
    {
        foreach (var wear in DogsController.Instance.usedWears)
        {
            if (OnWearChange != null)
            {
                OnWearChange(wear.ItemGUIDString, WearState.Bought, WearState.Used);
            }
        }
    }

    public void SetWearState(string guid, WearState state)
    {
        var param = DBController.Instance.GetParamData(WEAR_SAVE_ID) ?? new DBParametrData(WEAR_SAVE_ID);
        var saved = string.IsNullOrEmpty(param.StringValue)
            ? new List<WearSaveData>()
            : DBController.DeserializeObject<List<WearSaveData>>(param.StringValue);
        var entry = saved.FirstOrDefault(w => w.guid == guid);
        if (entry == null)
        {
            entry = new WearSaveData { guid = guid, state = WearState.Bought };
            saved.Add(entry);
        }
        var oldState = entry.state;
        entry.state = state;
        param.StringValue = JsonConvert.SerializeObject(saved);
        DBController.Instance.AddObject(param);
        if (OnWearChange != null)
        {
            OnWearChange(guid, oldState, state);
        }
    }
}
