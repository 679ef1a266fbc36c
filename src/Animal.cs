using UnityEngine;

public class Animal : MonoBehaviour
{
    // Animals of another side are enemies.
    public int side;
    public Animator animator;
    public AudioSource audioSource;
    public Rigidbody rb;

    /// <summary>
    /// The first ability of type T on the animal or its children, inactive ones included.
    /// </summary>
    public T GetAbility<T>() where T : Ability
    {
        return GetComponentInChildren<T>(true);
    }
}
