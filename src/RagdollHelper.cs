/*
 * Gathers every joint, rigidbody and collider under a root object so a ragdoll can stay frozen
 * until released. The constructor pins all bodies in place; TurnOn frees them, clears their
 * velocity and pushes them with an explosion force from a point, by default the root's position.
 */
using System;
using UnityEngine;

[Serializable]
public class RagdollHelper
{
	public GameObject rootObject;
	public CharacterJoint[] joints;
	public Rigidbody[] rbs;
	public Collider[] colliders;

	public RagdollHelper(GameObject _rootObject)
	{
		rootObject = _rootObject;

		joints = rootObject.GetComponentsInChildren<CharacterJoint>();

		rbs = rootObject.GetComponentsInChildren<Rigidbody>();

		colliders = rootObject.GetComponentsInChildren<Collider>();

		foreach (Rigidbody rb in rbs)
		{
			rb.isKinematic = true;

			rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

			rb.useGravity = false;
		}
	}

	public void TurnOn()
	{
		// Zero force only releases the bodies under gravity.
		TurnOn(0f);
	}

	public void TurnOn(Vector3 explosionPosition, float explosionForce)
	{
		foreach (Rigidbody rb in rbs)
		{
			rb.constraints = RigidbodyConstraints.None;

			rb.isKinematic = false;

			rb.useGravity = true;

			// All bodies are freed in this first pass before any force is added in the second.
			rb.velocity = Vector3.zero;
		}

		foreach (Rigidbody rb in rbs)
		{
			rb.AddExplosionForce(explosionForce, explosionPosition, 100f);
		}
	}

	public void TurnOn(float explosionForce)
	{
		TurnOn(rootObject.transform.position, explosionForce);
	}
}
