/*
 * Holds a stat clamped to the range 0..maxValue. It calls OnLowValue or OnNormalValue when a write
 * crosses lowValue, and for the player it fills the StatBar with value/maxValue. UpdateLevel reads
 * maxValue from perLevelStats and refills the stat. Writes made while inMenu are ignored.
 */
using UnityEngine;

public class StatAbility : PassiveAbility
{
    [SerializeField]
    private float value;

    public StatBar statBar;

    public float lowValue = 0.25f;
    public float maxValue = 100f;
    public int[] perLevelStats;

    public float Value { get { return value; } set {
            if (!inMenu)
            {
                // The crossing test uses the incoming value before it is clamped. Dropping from 10
                // to 0.1 calls OnLowValue and stores 0.1, while a write of −5 stores 0.
                if (value < lowValue && this.value >= lowValue)
                {
                    OnLowValue();
                }
                else if (value > lowValue && this.value <= lowValue)
                {
                    OnNormalValue();
                }

                if (value <= maxValue)
                {
                    if (value > 0)
                    {
                        this.value = value;
                    }
                    else
                    {
                        this.value = 0;
                    }
                }
                else
                {
                    this.value = maxValue;
                }

                if (playerAbility)
                {
                    statBar.FillAmount = this.value / maxValue;
                }
            }
        }
    }
    public override void AbilityAwake()
    {
        // Writes the field directly, so no hooks, bar update or inMenu check are involved.
        value = maxValue;
        base.AbilityAwake();
    }
    public override void AbilityStart()
    {
        base.AbilityStart();
        Value = maxValue;
    }

    protected virtual void OnNormalValue() { }
    protected virtual void OnLowValue() { }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // level must be a valid index into perLevelStats. Refilling afterwards makes a level
        // change restore the stat to its new maximum.
        maxValue = perLevelStats[level];
        UpdateToMaxValue();
    }

    public void UpdateToMaxValue()
    {
        Value = maxValue;
    }

}
