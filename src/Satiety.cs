/// <summary>
/// Each Act lowers the value by decreaseRate times refreshTime.
/// </summary>
public class Satiety : StatAbility
{
    public float decreaseRate = 1;

    public override void Act()
    {
        base.Act();
        Value -= decreaseRate * refreshTime;
    }
}
