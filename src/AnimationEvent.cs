using UnityEngine;

/// <summary>
/// A message to broadcast to go after delay seconds (MecanimHelper).
/// </summary>
public class AnimationEvent
{
    public GameObject go;
    public string functionName;
    public float delay;
}
