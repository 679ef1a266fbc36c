/*
 * Moves the animal onto the most recently touched obstacle over a set time. Act, SprintAct and
 * WalkUpAct each choose an animator trigger and a duration. CheckItem and UncheckItem, called
 * through the trigger collider, keep the list of obstacles currently touched. While a climb runs,
 * MoveAbility is blocked by a deactivator and the rigidbody is kinematic. StopClimbCoroutine
 * restores both when the climb ends, is replaced by a new one, or the ability deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClimbAbility : Ability {
	[Header("Climb")]
	public float duration = 3f;
	public float sprintDuration = 1f;
	public float walkUpDuration = 1f;
	public PlayerTriggerCollider trigger;

	List<Obstacle> obstacles;
	MoveAbility move;
	Coroutine climbCoroutine;


	public override void AbilityAwake() {
		base.AbilityAwake();
		disableAbilityItself = false;
		obstacles = new List<Obstacle>();
	}

	public override void AbilityStart() {
		base.AbilityStart();

		trigger.itemCheckers.Add(this);

		move = GetAbility<MoveAbility>();
	}

	public override void Act() {
		base.Act();

		if (!active)
			return;

		animal.animator.SetTrigger("climb");
		climbCoroutine = StartCoroutine(ClimbCoroutine(duration));
	}

	public void SprintAct() {
		if (!active)
			return;

		animal.animator.SetTrigger("sprintClimb");
		climbCoroutine = StartCoroutine(ClimbCoroutine(sprintDuration));
	}

	public void WalkUpAct() {
		if (!active)
			return;

		animal.animator.SetTrigger("walkUp");
		climbCoroutine = StartCoroutine(ClimbCoroutine(walkUpDuration));
	}

	protected override void OnDeactivate() {
		base.OnDeactivate();
		StopClimbCoroutine();
	}

	bool wasKinematic;

	/// <summary>
	/// The position moves linearly from the start point to the obstacle, with progress = elapsed /
	/// totalDuration, so 0.5 s into a 1 s climb is halfway; the facing turns toward the obstacle's
	/// forward at a rate scaled by frame time.
	/// </summary>
	IEnumerator ClimbCoroutine(float totalDuration) {
		// StartCoroutine runs this part before it returns the new handle, so a climb still running
		// is stopped here and its kinematic flag is back before this one saves it.
		if (climbCoroutine != null) {
			StopClimbCoroutine();
		}

		move.AddDeactivator(this);

		// The flag is saved before it is forced on, so StopClimbCoroutine can put back whatever
		// the rigidbody had.
		wasKinematic = animal.rb.isKinematic;

		animal.rb.isKinematic = true;



		var targetObstacle = obstacles.LastItem();
		var t = Time.time;
		var startPos = animal.transform.position;

		// The loop runs while elapsed time is at most totalDuration, which keeps progress within 0
		// to 1.
		while (t + totalDuration >= Time.time) {
			float progress = (Time.time - t) / totalDuration;

			animal.transform.position = Vector3.Lerp(startPos, targetObstacle.transform.position, progress);
			animal.transform.forward = Vector3.Lerp(animal.transform.forward, targetObstacle.transform.forward, Time.deltaTime * 2);

			yield return 0;
		}

		StopClimbCoroutine();
	}

	/// <summary>
	/// This also works when no climb is running: it still removes the MoveAbility deactivator and
	/// restores the saved kinematic flag.
	/// </summary>
	void StopClimbCoroutine() {
		if (climbCoroutine != null) {
			StopCoroutine(climbCoroutine);
			climbCoroutine = null;
		}

		move.RemoveDeactivator(this);
		animal.rb.isKinematic = wasKinematic;
	}



	/// <summary>
	/// Returns true only for objects that carry an Obstacle, so the trigger knows this ability took
	/// the item.
	/// </summary>
	public override bool CheckItem(GameObject item) {
		var obstacle = item.GetComponent<Obstacle>();
		if (obstacle != null) {
			obstacles.Add(obstacle);
			return true;
		}

		return false;
	}

	public override void UncheckItem(GameObject item) {
		var obstacle = item.GetComponent<Obstacle>();
		if (obstacle != null) {
			obstacles.Remove(obstacle);
		}
	}
}
