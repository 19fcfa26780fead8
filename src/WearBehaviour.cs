/// <summary>
/// A wear for the dog: the skeleton slot and attachment it shows, the slots it hides, and what it
/// adds to the dog's parameters.
/// </summary>
public class WearBehaviour : AbstractItem
{
    public string[] disableIfUsing;
    public string RealSlot;
    public string attach;
    public int FoodModify;
    public int BagModify;
    public int EyeModify;
    public int HPModify;
}
