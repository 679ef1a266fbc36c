/*
 * Area attack that follows AttackAbility: Update adds this as its own activator while that ability
 * is active and removes it otherwise. Act spends enduranceCost, sets the button cooldown, plays
 * the animation and damages each enemy Animal in the trigger. With too little endurance it does
 * nothing beyond the base call.
 */
using UnityEngine;

public class SuperAttackAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public float enduranceCost = 25f;

    AttackAbility attackAbility;
    Endurance endurance;

    public override void AbilityStart()
    {
        base.AbilityStart();
        attackAbility = GetAbility<AttackAbility>();
        endurance = GetAbility<Endurance>();
    }

    protected override void Update()
    {
        base.Update();
        if (attackAbility.active)
        {
            AddActivator(this);
        }
        else
        {
            RemoveActivator(this);
        }
    }

    public override void Act()
    {
        base.Act();
        if (endurance.Value >= enduranceCost)
        {
            endurance.Value -= enduranceCost;
            buttonCoolDown.SetTimer(10);
            animal.animator.SetTrigger("specialAttack");
            foreach (GameObject item in triggerCollider.collidedObjects)
            {
                // Entries destroyed since they entered the trigger compare equal to null in Unity
                // and are skipped.
                if (item == null)
                {
                    continue;
                }
                Animal enemy = item.GetComponent<Animal>();
                // Check if it is enemy
                if (enemy != null && enemy.side != animal.side)
                {
                    Health enemyHealth = enemy.GetAbility<Health>();
                    if (enemyHealth != null)
                    {
                        // Damage grows with level: at level 2 it is 25 + 20 = 45.
                        enemyHealth.ApplyDamage(25f + level * 10f, true);
                        if (playerAbility)
                        {
                            attackAbility.ShowEnemyHealth(enemyHealth.Value / enemyHealth.maxValue);
                        }
                    }
                }
            }
        }
    }
}
