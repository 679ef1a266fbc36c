/*
 * Sprint that starts off through its own deactivator. Enable lifts it when endurance is positive
 * and multiplies move speed by the factor for the current level, and Disable reverses both. Act
 * drains endurance and greys out the button once endurance is used up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SprintAbility : PassiveAbility
{
    public Button button;
    public float enduranceDecrease = 5;

    public float[] perLevelSpeedMultipliers;

    MoveAbility moveAbility;
    Endurance endurance;

    float startTime;


    public override void AbilityStart()
    {
        base.AbilityStart();

        moveAbility = GetAbility<MoveAbility>();
        endurance = GetAbility<Endurance>();
        AddDeactivator(this);
    }

    public void Enable()
    {
        if (!active && endurance.Value > 0)
        {
            RemoveDeactivator(this);
            // Disable divides by the same entry, so the two cancel only if level is unchanged
            // between them.
            moveAbility.speedMultiplyer *= perLevelSpeedMultipliers[level];
        }
    }

    public void Disable()
    {
        if (active)
        {
            AddDeactivator(this);
            moveAbility.speedMultiplyer /= perLevelSpeedMultipliers[level];
        }
    }

    public override void Act()
    {
        base.Act();
        if (inMenu)
        {
            return;
        }
        endurance.Value -= enduranceDecrease * refreshTime;
        if (endurance.Value <= 0)
        {
            button.interactable = false;
            Disable();
        }
        else
        {
            button.interactable = true;
        }
    }
}
