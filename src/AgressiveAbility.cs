/// <summary>
/// Marks a predator.
/// </summary>
public class AgressiveAbility : Ability
{
}
