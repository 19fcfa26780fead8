/*
 * Item that holds a location entry and returns a fixed sprite as its icon; clicking it from a
 * panel does nothing and returns false.
 */
using UnityEngine;

public class LocationDonatItem : AbstractItem {

    public NextLocationEntry location;
    public Sprite sprite;

    public override Sprite GetIcon()
    {
        return sprite;
    }

    public override bool ClickFromPanel()
    {
        return false;
    }
}
