/*
 * Keeps the placed lighters, pointers and TNTs in three lists, finds prefabs by their GUID string,
 * and on ApplicationEvents.OnLoad rebuilds the items saved for the current level through the same
 * Create methods used in play. Each Create method gives the new item its save record before
 * anything else uses it, and Save walks all three lists. Removing a pointer or TNT also queues its
 * record for deletion from the database, while DeleteLighter only drops the lighter from its list.
 */
using System.Collections.Generic;
using System.Linq;
using ExEvent;
using UnityEngine;

/// <summary>
/// Creates the useable items the player uses from the panel, keeps the placed ones, saves them
/// and restores them when the level loads.
/// </summary>
public class UseableItemController : Singleton<UseableItemController>
{
    public AnimationCurve LighterCurve = new AnimationCurve();
    public List<AbstractItem> prefabs = new List<AbstractItem>();

    private readonly List<LighterBehaviour> lighters = new List<LighterBehaviour>();
    private readonly List<PointerBehaviour> pointers = new List<PointerBehaviour>();
    private readonly List<TNTBehaviour> tnts = new List<TNTBehaviour>();

    public GameObject GetItem(string guid)
    {
        // The first prefab whose GUID string matches wins; no match gives null.
        var prefab = prefabs.FirstOrDefault(p => p.GuidForObject.ItemGUIDString == guid);
        return prefab == null ? null : prefab.gameObject;
    }

    public void CreateBoost(GameObject prefab)
    {
        // A boost is instantiated at the prefab's own position and is neither tracked nor saved.
        Instantiate(prefab);
    }

    public void CreateLighter(GameObject prefab, Vector3 pos, bool b, DBDataUseableItem data)
    {
        var lighter = Instantiate(prefab, pos, Quaternion.identity).GetComponent<LighterBehaviour>();
        // Data is set before StartLight and Save so those calls already see the record.
        lighter.Data = data;
        lighters.Add(lighter);
        // b lights the lighter at once; OnLoad always passes true.
        if (b)
        {
            lighter.StartLight();
        }
        lighter.Save();
    }

    public void CreatePointer(GameObject prefab, Vector3 pos, DBDataUseableItem data)
    {
        var pointer = Instantiate(prefab, pos, Quaternion.identity).GetComponent<PointerBehaviour>();
        pointer.Data = data;
        pointers.Add(pointer);
        // A new pointer is saved as soon as it is placed.
        pointer.Save();
    }

    /// <summary>
    /// The rocket is made inactive so that it faces the right way before it wakes.
    /// </summary>
    public void CreateRocket(GameObject prefab, Vector2 pos, bool facingRight)
    {
        prefab.SetActive(false);
        var rocket = Instantiate(prefab, pos, Quaternion.identity).GetComponent<RocketBehaviour>();
        // The prefab is switched back on straight after the copy, so only the copy starts
        // inactive.
        prefab.SetActive(true);
        rocket.IsFacingRight = facingRight;
        rocket.gameObject.SetActive(true);
        // Launch runs only after the copy has been activated with its facing set.
        rocket.Launch();
    }

    public TNTBehaviour CreateTNT(GameObject prefab, DBDataUseableItem data)
    {
        // The TNT is made at the prefab's position and not saved here, unlike lighters and
        // pointers; OnLoad places it through StartCountdownFromLoad.
        var tnt = Instantiate(prefab).GetComponent<TNTBehaviour>();
        tnt.Data = data;
        tnts.Add(tnt);
        return tnt;
    }

    public void DeleteLighter(LighterBehaviour lighter)
    {
        // Only leaves the list; unlike RemovePointer and RemoveTnt, nothing is queued for
        // deletion.
        lighters.Remove(lighter);
    }

    public void RemovePointer(PointerBehaviour pointer)
    {
        pointers.Remove(pointer);
        DBController.Instance.AddToDeletableList(pointer.Data);
    }

    public void RemoveTnt(TNTBehaviour tnt)
    {
        tnts.Remove(tnt);
        DBController.Instance.AddToDeletableList(tnt.Data);
    }

    public void Save()
    {
        lighters.ForEach(l => l.Save());
        pointers.ForEach(p => p.Save());
        tnts.ForEach(t => t.Save());
    }

    /// <summary>
    /// Puts back the useable items saved in this level; a TNT resumes its countdown.
    /// </summary>
    [ExEventHandler(typeof(ApplicationEvents.OnLoad))]
    public void OnLoad(ApplicationEvents.OnLoad e)
    {
        // Only the records of LevelController.currentLevel are rebuilt.
        foreach (var data in DBController.Instance.GetUseableItems(LevelController.currentLevel))
        {
            var prefab = GetItem(data.Guid);
            var pos = new Vector3(data.PositionX, data.PositionY);
            switch (data.Type)
            {
                case UseableItemsTypes.LIGHTER:
                    // A lighter record with BoolValue false is skipped and not recreated.
                    if (data.BoolValue)
                    {
                        CreateLighter(prefab, pos, true, data);
                    }
                    break;
                case UseableItemsTypes.POINTER:
                    CreatePointer(prefab, pos, data);
                    break;
                case UseableItemsTypes.TNT:
                    // The saved position and IntValue go to the TNT so its countdown goes on from
                    // the stored value.
                    CreateTNT(prefab, data).StartCountdownFromLoad(pos, data.IntValue);
                    break;
            }
        }
    }
}
