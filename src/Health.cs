using UnityEngine;

public class Health : StatAbility
{
    /// <summary>
    /// Returns true only for the hit that takes a living animal to 0. The player's death loses the
    /// level; another animal is removed.
    /// </summary>
    public bool ApplyDamage(float damage, bool hitAnimation)
    {
        if (Value <= 0)
        {
            return false;
        }
        if (hitAnimation)
        {
            animal.animator.SetTrigger("hit");
        }
        Value -= damage;
        if (Value > 0)
        {
            return false;
        }
        if (playerAbility)
        {
            LANRIDOR.GameManager.Instance.Lose();
        }
        else
        {
            Destroy(animal.gameObject);
        }
        return true;
    }

    public void Resurrect()
    {
        UpdateToMaxValue();
    }
}
