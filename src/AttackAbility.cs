/*
 * Melee attack that damages animals of another side found in the player trigger, pays money and
 * advances missions when ApplyDamage returns true, and briefly shows the target's health bar. Act
 * checks endurance first and loops over the collided objects. Afterwards it plays the attack
 * animation, delays movement and spends endurance, whether or not anything was hit.
 * ShowEnemyHealth restarts a single display coroutine on each hit, while Update hides the bar
 * whenever no coroutine has been started.
 */
using UnityEngine;
using System.Collections;
using LANRIDOR;
using UnityEngine.UI;

public class AttackAbility : ActiveAbility {

	public float damage = 10;
	public float[] perLevelDamage;
	public float animationDuration = 0.3f;
	public bool singeAnimalPerAttack = true;

	public PlayerTriggerCollider trigger;
	public StatBar enemyHealthBar;
	public float enduranceCost = 5;

	[HideInInspector]
	public Coroutine showEnemiesHealthCoroutine; 


	private MoveAbility moveAbility;
	private Endurance endurance;

	public override void AbilityAwake() {
		base.AbilityAwake();
		AddActivator(this);
	}

	public override void AbilityStart() {
		base.AbilityStart();

		moveAbility = GetAbility<MoveAbility>();
		endurance = GetAbility<Endurance>();

		if (playerAbility && !inMenu) {
			enemyHealthBar.gameObject.SetActive(false);
		}
	}

	protected override void Update () {
		base.Update ();

		if (inMenu)
		{
			return;
		}

		if (playerAbility) {
			if (showEnemiesHealthCoroutine == null) {
				enemyHealthBar.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// With no Endurance ability, attacks are never blocked. With a cost of 5 and a value of 4 it
	/// returns false, and Act exits before any hit or animation.
	/// </summary>
	private bool CheckEndurance()
	{
		if (endurance != null)
		{
			if (endurance.Value >= enduranceCost)
			{
				return true;			
			}
			else
			{
				return false;	
			}
		}

		return true;
	}

	public override void Act()
	{
		base.Act();

		if (!CheckEndurance())
		{
			return;
		}

        foreach (var item in trigger.collidedObjects)
		{
			if (item != null)
			{
                Animal animal = item.GetComponent<Animal>(); 
				// Animals on the attacker's own side are skipped.
				if (animal != null && this.animal.side != animal.side)
				{
					Health health = animal.GetAbility<Health>();
					if (health != null)
					{
                        // Rewards apply only when ApplyDamage returns true and this is the
                        // player's attack. An animal without AgressiveAbility pays 25. One with
                        // BossAbility pays 100 and counts as both predator and boss. Any other
                        // pays 50.
                        if (health.ApplyDamage(damage, true) && playerAbility)
                        {
                            if (animal.GetAbility<AgressiveAbility>() == null)
                            {
                                // money for kill  peaceful animal
                                GameManager.Instance.AddMoney(25);
                                Mission.Progress(TaskType.KillPeacefulAnimal, 1);
                            } else if (animal.GetAbility<BossAbility>() != null)
                            {
                                //  BOSSsss
                                GameManager.Instance.AddMoney(100);
                                Mission.Progress(TaskType.KillPredator, 1);
                                Mission.Progress(TaskType.KillBoss, 1);
                            }
                            else
                            { // money for kill aggressive animal

                                GameManager.Instance.AddMoney(50);
                                Mission.Progress(TaskType.KillPredator, 1);
                            }
                        }
                        if (playerAbility)
                        {
                            ShowEnemyHealth(health.Value / health.maxValue);
                        }
					}
					else
					{
						Debug.Log("There is no Health on " + animal.name + ". Make sure everything is fine.");
					}
					
					// With this flag set, the loop stops after the first enemy reached, even if it
					// had no Health.
					if (singeAnimalPerAttack)
					{
						break;
					}
				}
			}
		}

		// run animation
		animal.animator.SetTrigger("attack");
		// Each attack adds its duration to the move ability's delay rather than replacing it.
		moveAbility.delay += animationDuration;

		if (endurance != null)
		{
			endurance.Change(-enduranceCost);
		}
	}

	public void ShowEnemyHealth(float value)
	{
		enemyHealthBar.FillAmount = value;

		if (showEnemiesHealthCoroutine != null)
		{
			StopCoroutine(showEnemiesHealthCoroutine);
		}
		showEnemiesHealthCoroutine = StartCoroutine(ShowEnemiesHealthCoroutine());
	}

	IEnumerator ShowEnemiesHealthCoroutine()
	{	
		enemyHealthBar.gameObject.SetActive(true);

		// Polls every frame until three seconds pass; a new hit stops this coroutine and starts a
		// fresh three-second window.
		float t = Time.time + 3;
		while (t > Time.time)
		{
			yield return 0;
		}

		enemyHealthBar.gameObject.SetActive(false);
	}

	public override void UpdateLevel()
	{
		base.UpdateLevel();

		if (playerAbility)
		{
			// The level is used directly as an index, so perLevelDamage needs an entry for every
			// reachable level.
			damage = perLevelDamage[level];
		}
	}

}
