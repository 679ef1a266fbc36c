/*
 * Shows only the animator at the selected index, hides the rest, and makes it the animal's
 * animator.
 */
using UnityEngine;

public class CustomizeModelAbility : CustomizeAbillity {
	public Animator[] animators;


	public override void AbilityAwake() {
		base.AbilityAwake();
	}

	protected override void Set() {
		for (int i = 0; i < animators.Length; i++) {
			animators[i].gameObject.SetActive(i == selected);
		}
		animal.animator = animators[selected];
	}
}
