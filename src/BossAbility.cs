/// <summary>
/// Marks a boss; a boss is a predator too.
/// </summary>
public class BossAbility : AgressiveAbility
{
}
