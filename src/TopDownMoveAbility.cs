/*
 * Moves the animal relative to the camera: input y runs along the camera's flattened forward and x
 * along its flattened right, scaled by moveSpeed and speedMultiplyer. The body turns toward that
 * motion, while the animator gets a smoothed speed and a fall flag.
 */
using UnityEngine;

public class TopDownMoveAbility : MoveAbility
{
    Transform mainCamera;

    public override void AbilityStart()
    {
        base.AbilityStart();
        if (playerAbility)
        {
            mainCamera = Camera.main.transform;
        }
    }

    public override void Act()
    {
        // Clamps input to length 1 so diagonals are not faster: (1, 1) becomes about (0.71, 0.71).
        if (moveDirection.magnitude > 1)
        {
            moveDirection.Normalize();
        }
        Move();
        UpdateAnimator();
    }

    protected override void Move()
    {
        Vector3 targetSpeed;
        {
            var forwardVector = mainCamera.forward.XZ();
            targetSpeed = (forwardVector.normalized * moveDirection.y + mainCamera.right.XZ().normalized * moveDirection.x) * moveSpeed * speedMultiplyer;
        }

        animal.rb.velocity = animal.rb.velocity.Y(targetSpeed);
        animal.transform.forward = Vector3.Lerp(animal.transform.forward, targetSpeed.normalized, refreshTime * rotateSpeed);
    }

    protected override void UpdateAnimator()
    {
        if (animal.rb.velocity.y < -0.2f)
        {
            animal.animator.SetBool("fall", true);
        }
        else
        {
            animal.animator.SetBool("fall", false);
        }
        // Eases the blend value toward the new speed instead of jumping to it each frame.
        var goalVelocity = Mathf.Lerp(animal.animator.GetFloat("moveForward"), moveDirection.magnitude * speedMultiplyer, Time.deltaTime * 12);
        animal.animator.SetFloat("moveForward", goalVelocity);
        animal.animator.SetFloat("rotate", moveDirection.x);
    }
}
