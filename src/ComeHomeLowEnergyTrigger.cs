/// <summary>
/// The food spot at home, where the dog eats.
/// </summary>
public class ComeHomeLowEnergyTrigger : Singleton<ComeHomeLowEnergyTrigger>
{
}
