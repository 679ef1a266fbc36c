using UnityEngine;

/// <summary>
/// The animal that the input drives.
/// </summary>
public class Player : Animal
{
    private static Player instance;
    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Player>();
            }
            return instance;
        }
    }

    MoveAbility move;

    void Start()
    {
        move = GetAbility<MoveAbility>();
    }

    void Update()
    {
        // The joystick's axes steer the player's movement; the menu's model has none.
        if (move != null)
        {
            move.moveDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }
    }
}
