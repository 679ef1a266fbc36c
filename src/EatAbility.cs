/*
 * Lets the animal eat food it touches. The trigger collider reports items, and CheckItem keeps the
 * latest food-tagged one. Act starts eating, and Update then takes a bite each frame. Each bite
 * raises Health and Satiety by a random multiple of the bite size. Ate ends eating and, for the
 * player, pays for special food and advances the eat mission.
 */
using LANRIDOR;
using System;
using UnityEngine;

public class EatAbility : ActiveAbility {
	public PlayerTriggerCollider trigger;
	public Food food;
	public bool isEating;

	public float eatSpeed = 10;
	public int specialFoodReward = 200;
	Health health;
	Satiety satiety;

	public override void AbilityStart() {
		base.AbilityStart();
		health = GetAbility<Health>();
		satiety = GetAbility<Satiety>();

		trigger.itemCheckers.Add(this);
	}

	public override void Act() {
		if (food != null) {
			isEating = true;
			UIController.Instance.ResetProgressBar(buttonSprite, food.progress);
		}
	}

	protected override void Update() {
		base.Update();

		if (food != null && isEating == true) {
			animal.animator.SetTrigger("eating");
			var bite = food.Eat(this, eatSpeed * Time.deltaTime);
			if (food != null && bite > 0) {
				UIController.Instance.ShowProgress(buttonSprite, food.progress, 1f, false);
				// Integer Random.Range excludes its upper bound, so health gains 10 to 14 per unit
				// of bite and satiety 25 to 49.
				if (health != null) health.Value += UnityEngine.Random.Range(10, 15) * bite;
				if (satiety != null) satiety.Value += UnityEngine.Random.Range(25, 50) * bite;
			}
		}
	}

	public void Ate(float size) {
		if (playerAbility) {
			if (food.isSpecial) {
				GameManager.Instance.AddMoney(specialFoodReward);
			}

			Mission.Progress(TaskType.Eat, 1);
		}

		isEating = false;
	}


	public override bool CheckItem(GameObject item) {
		bool changed = false;
		if (food == null) {
			isEating = false;
		}
		if (item.CompareTag("food")) {
			AddActivator(item);
			food = Food.Check(item);
			changed = true;
		} else if (item.CompareTag("specialFood")) {
			AddActivator(item);
			food = Food.Check(item);
			changed = true;
		}
		if (food == null) {
			isEating = false;
		}

		return changed;
	}

	public override void UncheckItem(GameObject item) {
		if (RemoveActivator(item)) {
			if (food != null && food.gameObject == item) {
				isEating = false;
				food = null;
			}

			// After the item is dropped, the objects still inside the trigger are scanned again,
			// and the scan stops at the first one CheckItem accepts, so nearby food becomes the
			// new target.
			foreach (var pc in trigger.collidedObjects) {
				if (pc != null)
					if (CheckItem(pc)) {
						break;
					}
			}
		}
	}
}
