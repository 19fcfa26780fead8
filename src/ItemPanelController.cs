public class ItemPanelController
{
    /// <summary>
    /// Set while an item is dragged from the panel; windows do not open meanwhile.
    /// </summary>
    public static bool blockAnything;
}
