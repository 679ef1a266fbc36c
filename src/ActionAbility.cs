/*
 * Lets an animal perform a parkour move chosen from its surroundings, for an endurance fee. The
 * player trigger reports overlapping objects through CheckItem and UncheckItem, which keep a list
 * of ActionParkour markers. Act picks the most recently added marker and hands off to the jump,
 * climb or overjump ability, falling back to a plain jump. AbilityStart must run before the
 * trigger reports anything, because it creates that list and registers this ability with the
 * trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ActionAbility : Ability {

	public PlayerTriggerCollider trigger;
	public Button[] buttons;
	public float enduranceCost = 30;

	List<ActionParkour> actions;

	private Endurance endurance;
	private MoveAbility move;
	private JumpAbility jump;
	private ClimbAbility climb;
	private OverjumpAbility overjump;

	void Update() {

		// Buttons stay enabled when no Endurance ability exists.
		if (endurance != null && endurance.Value < enduranceCost) {
			foreach (var button in buttons) {
				button.interactable = false;
			}
		} else {
			foreach (var button in buttons) {
				button.interactable = true;
			}
		}

	}

	public override void AbilityStart() {
		base.AbilityStart();
		actions = new List<ActionParkour>();
		endurance = GetAbility<Endurance>();
		move = GetAbility<MoveAbility>();
		jump = GetAbility<JumpAbility>();
		climb = GetAbility<ClimbAbility>();
		overjump = GetAbility<OverjumpAbility>();
		trigger.itemCheckers.Add(this);
	}

	public override void Act() {
		base.Act();

		if (endurance != null) {
			if (endurance.Value < enduranceCost) {
				return;
			}
			// The cost is paid before the move is chosen, so it is also charged when the fallback
			// jump runs.
			endurance.Value -= enduranceCost;
		}

		if (actions.Count > 0) {
			ActionParkour currentAction = actions.LastItem();
			float angle = Vector3.Angle(animal.transform.forward, currentAction.transform.forward);

			// The marker counts only when the animal roughly faces along it; at 90 degrees off,
			// for example, a plain jump runs instead.
			if (angle > 60) {
				jump.Act();
			} else {
				
				switch (currentAction.type) {
					
				case ActionParkour.Type.Climb:
					if (move.moveDirection.magnitude > 0.5f) {
						climb.SprintAct();
					} else {
						climb.Act();	
					}
					break;

				case ActionParkour.Type.Jump:
					jump.Act();
					break;

				case ActionParkour.Type.Overjump:
					overjump.Act();
					break;

				case ActionParkour.Type.WalkUp:
					climb.WalkUpAct();
					break;

				}

			}

		} else {
			jump.Act();
		}
	}

	public override bool CheckItem(GameObject item) {
		ActionParkour action = item.GetComponent<ActionParkour>();

		if (action != null) {
			actions.Add(action);
			return true;
		}

		return false;
	}

	public override void UncheckItem(GameObject item) {
		ActionParkour action = item.GetComponent<ActionParkour>();

		if (action != null) {
			actions.Remove(action);
		}
	}
}
