/// <summary>
/// The return button calls ReturnToBag, and the trigger calls the on and off pair.
/// </summary>
public interface IReturableToBag
{
    void ReturnToBag();
    void OnTriggerOn();
    void OnTriggerOff();
}
