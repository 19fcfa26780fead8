/// <summary>
/// Declares OnBuy, which takes one boolean flag and returns nothing.
/// </summary>
public interface IBuyAble
{
    void OnBuy(bool b);
}
