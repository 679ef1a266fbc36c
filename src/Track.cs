/*
 * Sets up one track. Awake hides the finish line and spawns each obstacle prefab at each of its
 * positions under the track. Activate makes this the current track and puts the player and main
 * camera at its start, and Update reports track completion.
 */
using UnityEngine;

public class Track : MonoBehaviour
{
	private static Track instance;
	public static Track Instance
	{
		get
		{
			// A cached track that has been deactivated is replaced by an active one found in the
			// scene.
			if (instance == null || (instance.gameObject.activeInHierarchy == false))
			instance = FindObjectOfType<Track>();

			return instance;
		}
	}

	[System.Serializable]
	public struct ObstaclePrefab
	{
		public GameObject prefab;
		public Transform[] positions;
	}

	public ObstaclePrefab[] obstacles;

	public Transform startPoint;
	public Transform endPoint;

	public Transform cameraStartPoint;
	public Transform cameraEndPoint;

	public GameObject finishLine;

	public float maxTime = 120f;

	void Awake()
	{
		finishLine.SetActive(false);

		foreach (ObstaclePrefab prefabs in obstacles)
		{
			foreach (Transform transf in prefabs.positions)
			{
				Instantiate(prefabs.prefab, transf.position, transf.rotation, transform);
			}
		}
	}

	public void Activate()
	{
		instance = this;

		Transform pl = Player.Instance.transform;

		pl.position = startPoint.position;
		pl.rotation = startPoint.rotation;

		Camera.main.transform.position = cameraStartPoint.position;

		finishLine.SetActive(true);
	}

	void Update()
	{
		float dist = Vector3.Distance(startPoint.position, Player.Instance.transform.position);
		dist /= Vector3.Distance(startPoint.position, endPoint.position);

		// Progress above 1 means the player is farther from the start than the end is, and the
		// report repeats every frame while that holds.
		if (dist > 1)
			Mission.Progress(TaskType.CompleteTrack, 1);
	}

	void OnDisable()
	{
	}
}
