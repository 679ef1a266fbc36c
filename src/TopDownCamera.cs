/*
 * Moves and turns the camera between the track's two camera points by how far the player has come
 * from the track start, easing toward that pose each frame.
 */
using UnityEngine;

public class TopDownCamera : MonoBehaviour
{
	public float positionDamping = 4;
	public float rotationDamping = 4;

	void Start()
	{
		transform.position = Track.Instance.cameraStartPoint.position;
	}

	void Update()
	{
		Track tr = Track.Instance;

		Vector3 posStart = tr.cameraStartPoint.position;
		Vector3 posEnd = tr.cameraEndPoint.position;

		float distToStart = Vector3.Distance(tr.startPoint.position, Player.Instance.transform.position);
		distToStart /= Vector3.Distance(tr.startPoint.position, tr.endPoint.position);

		float distToEnd = Vector3.Distance(tr.endPoint.position, Player.Instance.transform.position);
		float distStartToEnd = Vector3.Distance(tr.startPoint.position, tr.endPoint.position);

		// A player farther from the end than the whole track length is treated as behind the
		// start, giving progress 0; progress past 1 is clamped by Lerp.
		if (distToEnd > distStartToEnd)
		{
			distToStart = 0;
		}

		Vector3 newPosition = Vector3.Lerp(posStart, posEnd, distToStart);
		// Damping 4 at 60 fps closes about 6.7% of the remaining gap per frame.
		transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * positionDamping);

		Quaternion newRotation = Quaternion.Lerp(Track.Instance.cameraStartPoint.rotation, Track.Instance.cameraEndPoint.rotation, distToStart);
		transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * rotationDamping);
	}
}
