/*
 * Gives a random rotation around the vertical Y axis only.
 */
using UnityEngine;

public static class QuaternionExtensions
{
	public static Quaternion RandomYRotation()
	{
		return Quaternion.Euler(0.0F, Random.value * 360.0F, 0.0F);
	}
}
