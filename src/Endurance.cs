/*
 * Holds a stat that rises by regenRate times refreshTime on each Act and can be shifted by Change;
 * when it goes low, move speed is halved, and it is doubled back on recovery.
 */
using UnityEngine;

public class Endurance : StatAbility
{
    private MoveAbility moveAbility;
    private AttackAbility attackAbility;
    public float regenRate = 10;

    public override void AbilityStart()
    {
        moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        base.AbilityStart();
    }

    public override void Act()
    {
        base.Act();
        // With regenRate 10 and refreshTime 0.5, each Act adds 5.
        Value += regenRate * refreshTime;
    }

    public void Change(float change)
    {
        Value += change;
    }

    protected override void OnLowValue()
    {
        base.OnLowValue();
        moveAbility.speedMultiplyer *= 0.5f;
    }

    protected override void OnNormalValue()
    {
        base.OnNormalValue();
        if (moveAbility != null)
        {
            moveAbility.speedMultiplyer *= 2;
        }
    }
}
