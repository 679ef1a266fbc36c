using UnityEngine;

/// <summary>
/// An animator bool to set later (MecanimHelper).
/// </summary>
public struct AnimToSet
{
    public Animator animator;
    public string name;
    public bool boolValue;
}
