/*
 * Flight movement built on MoveAbility. The ability stays blocked by its own deactivator until
 * Activate removes it, unless activeAtStart is set. On activation it turns off gravity and adds
 * itself as a deactivator on the ground MoveAbility and on each listed ability; deactivation
 * undoes both. Move steers from the ground MoveAbility's input: y climbs or dives, x turns, and Up
 * decides whether forward speed eases toward flySpeed. Ground-layer objects in the trigger decide
 * whether the player sees the land button.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyAbility : MoveAbility {
	[Header("Fly")]
	public bool activeAtStart;
	public PlayerTriggerCollider trigger;
	public GameObject flyButton;
	public GameObject landButton;
	public GameObject controls;

	public List<Ability> abilitiesToDeactivate;

	MoveAbility move;

	public float flySpeed = 3f;
	public float rotateAngles = 30f;
	int groundLayer;
	List<GameObject> grounds;


	public override void AbilityAwake() {
		base.AbilityAwake();

		grounds = new List<GameObject>();
	}

	public override void AbilityStart() {

		move = GetAbility<MoveAbility>();
		// Deactivate adds this same self-deactivator again.
		if (!activeAtStart)
			AddDeactivator(this);
		base.AbilityStart();
		trigger.itemCheckers.Add(this);
		groundLayer = LayerMask.NameToLayer("Ground");
	}

	protected override void OnActivate() {
		base.OnActivate();

		animal.rb.useGravity = false;
		if (move != this)
			move.AddDeactivator(this);
		foreach (var item in abilitiesToDeactivate) {
			item.AddDeactivator(this);
		}

		CheckLandButtons();
	}

	float currentFlySpeed = 0;
	bool flyForward = false;
	protected override void Move() {
		currentFlySpeed = Mathf.Lerp(currentFlySpeed, flyForward ? flySpeed : 0, Time.deltaTime * 4);

		var flyVector = animal.transform.forward.XZ();

		var forwardMove = flyVector.normalized * currentFlySpeed * moveSpeed;
		var verticalMove = Vector3.up * move.moveDirection.y * flySpeed;
		var moveVec = (forwardMove + verticalMove) * refreshTime * speedMultiplyer;

		animal.transform.position += moveVec;
		animal.transform.eulerAngles += Vector3.up * move.moveDirection.x * rotateSpeed * refreshTime;

		var angles = animal.transform.eulerAngles;
		// Euler angles come back in the range 0 to 360. Mapping values above 180 to negative ones,
		// such as 350 to -10, lets the lerp reach a small tilt by the short way.
		if (angles.x > 180) {
			angles.x -= 360;
		}
		if (angles.z > 180) {
			angles.z -= 360;
		}

		// The target keeps only the yaw and tilts pitch and roll by input times rotateAngles, so
		// full climb input aims for -30 degrees of pitch.
		var tiltedAngles = Vector3.Lerp(angles, animal.transform.eulerAngles.Y()
			- Vector3.right * move.moveDirection.y * rotateAngles 
			- Vector3.forward * move.moveDirection.x * rotateAngles, refreshTime * 4);
		animal.transform.eulerAngles = tiltedAngles;
	}

	protected override void OnDeactivate() {
		base.OnDeactivate();

		animal.rb.useGravity = true;
		flyForward = false;
		currentFlySpeed = 0;
		if (move != this)
			move.RemoveDeactivator(this);
		foreach (var item in abilitiesToDeactivate) {
			item.RemoveDeactivator(this);
		}

		CheckLandButtons();
	}

	void CheckLandButtons() {
		if (playerAbility) {
			controls.SetActive(active);

			if (active) {
				// While flying, the land button appears only if some ground is inside the trigger,
				// and the fly button stays hidden either way.
				if (grounds.Count > 0) {
					landButton.SetActive(true);
					flyButton.SetActive(false);
				} else {
					landButton.SetActive(false);
					flyButton.SetActive(false);
				}
			} else {
				flyButton.SetActive(true);
				landButton.SetActive(false);
			}
		}
	}

	public override bool CheckItem(GameObject item) {
		if (item.layer == groundLayer) {
			grounds.Add(item);
			CheckLandButtons();
			return true;
		}

		return false;
	}

	public override void UncheckItem(GameObject item) {
		base.UncheckItem(item);

		if (item.layer == groundLayer) {
			grounds.Remove(item);
			CheckLandButtons();
		}
	}

	protected override void UpdateAnimator() {
		base.UpdateAnimator();
	}

	public void Up(bool up) {
		flyForward = up;
	}

	public void Activate() {
		RemoveDeactivator(this);
	}

	public void Deactivate() {
		AddDeactivator(this);
	}
}
