/// <summary>
/// Dog animation names; DogAnimator maps each member to its Spine animation name.
/// </summary>
public enum DogAnimations
{
    Idle,
    FoodIsComing,
    FoodEnd,
}
