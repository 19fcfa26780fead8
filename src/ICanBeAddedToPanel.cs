/// <summary>
/// UseFromSlot frees a slot only when ClickFromPanel returns true.
/// </summary>
public interface ICanBeAddedToPanel
{
    bool ClickFromPanel();
}
