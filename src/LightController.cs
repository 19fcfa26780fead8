using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Light in the underground: items in the range of the dog's eyes or of a lighter are shown,
/// the others are hidden.
/// </summary>
public class LightController : Singleton<LightController>
{
    public UpgradeWindowPanel Upgrader;

    private readonly List<LighterBehaviour> lights = new List<LighterBehaviour>();
    private readonly List<ItemBehaviour> watched = new List<ItemBehaviour>();

    /// <summary>
    /// The dog's own light range: the light upgrade times the eye buff.
    /// </summary>
    public float DogRange
    {
        get { return Upgrader.GetMaxValue() * BuffController.Instance.GetDogLightModify(); }
    }

    public void LookOnItem(ItemBehaviour item)
    {
        if (!watched.Contains(item))
        {
            watched.Add(item);
        }
    }

    public void StopLookOnItem(ItemBehaviour item)
    {
        watched.Remove(item);
    }

    public void AddLight(LighterBehaviour light)
    {
        lights.Add(light);
        UpdateLights();
    }

    public void RemoveLight(LighterBehaviour light)
    {
        lights.Remove(light);
    }

    void Update()
    {
        UpdateLights();
    }

    public void UpdateLights()
    {
        watched.RemoveAll(item => item == null);
        foreach (var item in watched.ToList())
        {
            if (IsLit(item.transform.position))
            {
                item.ShowByVisible();
            }
            else
            {
                item.HideByVisible();
            }
        }
    }

    private bool IsLit(Vector3 position)
    {
        if (Vector3.Distance(position, DogBehaviour.instance.transform.position) <= DogRange)
        {
            return true;
        }
        return lights.Any(l => l.IsLightActive() && Vector3.Distance(position, l.transform.position) <= l.FactRange);
    }
}
