using UnityEngine;

/// <summary>
/// Marks what the action button does at this object.
/// </summary>
public class ActionParkour : MonoBehaviour
{
    public enum Type
    {
        Climb, Jump, Overjump, WalkUp
    }

    public Type type;
}
