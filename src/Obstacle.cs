using UnityEngine;

/// <summary>
/// Marks an obstacle; endPos is where its far end is.
/// </summary>
public class Obstacle : MonoBehaviour {
    public Transform endPos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
