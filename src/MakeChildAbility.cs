/// <summary>
/// Restart saves level 0 for this ability and reloads it.
/// </summary>
public class MakeChildAbility : Ability
{
    public void Restart()
    {
        SetLevel(0);
    }
}
