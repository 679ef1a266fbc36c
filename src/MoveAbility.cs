/*
 * Moves and turns the animal's transform directly on each Act: moveDirection.x turns it and
 * moveDirection.y drives it forward or back. Act also smooths the "moveForward" and "rotate"
 * animator floats and can bank the model sideways. When rotateToGround is set, FixedUpdate tilts
 * the body toward the ground normal found by raycast. CapsuleCast sweeps the animal's capsule
 * colliders along a velocity and gives back a position. OnDeactivate undoes the banking.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveAbility : PassiveAbility
{
    [Header("Move")]
    public Vector3 moveDirection;

    public float moveSpeed = 1f;
    public float speedMultiplyer = 1f;
    public float rotateSpeed = 90f;
    
    public bool rotateToGround;
    public LayerMask layerMask;
    public LayerMask moveMask;
    public bool rotateZ;
    public bool rotationSlowsAnimation;

    public float zRotateAngle = 30f;
    public float zRotateOffset = 2f;

    public float maxMoveBackSpeed = 0.3f;
    public float maxUpCoefficient = 0.6f;

    private CapsuleCollider[] capsules;

    public override void AbilityStart()
    {
        base.AbilityStart();
        capsules = animal.GetComponents<CapsuleCollider>();
    }

    private void FixedUpdate()
    {
        if (rotateToGround)
        {
            Transform animalTransform = animal.transform;
            // The ray starts 0.2 units up along the animal's own up axis and is cast along the
            // opposite direction, so it hits the surface under its belly even on slopes.
            Ray ray = new Ray(animalTransform.position + animalTransform.up * 0.2f, - animalTransform.up);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10, layerMask, QueryTriggerInteraction.Ignore))
            {
                // Each physics step blends up toward the surface normal, and forward toward right
                // × normal, which lies along the surface. In FixedUpdate, Time.deltaTime is the
                // fixed step, so 0.02 gives a blend of 0.16. Capping forward.y at maxUpCoefficient
                // limits how far the nose can point upward.
                Vector3 up = Vector3.Lerp(animalTransform.up, hit.normal, Time.deltaTime * 8);
                Vector3 forward = Vector3.Lerp(animalTransform.forward, Vector3.Cross(animalTransform.right, hit.normal), Time.deltaTime * 8);
                if (forward.y > maxUpCoefficient)
                {
                    forward.y = maxUpCoefficient;
                }
                animalTransform.LookAt(animalTransform.position + forward, up);
                animalTransform.eulerAngles = animalTransform.eulerAngles.XY();
            }
            else
            {
                // If nothing lies below along the body's up axis, it tries again straight down in
                // world space over a longer distance.
                ray.direction = Vector3.down;
                if (Physics.Raycast(ray, out hit, 100, layerMask, QueryTriggerInteraction.Ignore))
                {
                    Vector3 up = Vector3.Lerp(animalTransform.up, hit.normal, Time.deltaTime * 8);
                    Vector3 forward = Vector3.Lerp(animalTransform.forward, Vector3.Cross(animalTransform.right, hit.normal), Time.deltaTime * 8);
                    if (forward.y > maxUpCoefficient)
                    {
                        forward.y = maxUpCoefficient;
                    }
                    animalTransform.LookAt(animalTransform.position + forward, up);
                    animalTransform.eulerAngles = animalTransform.eulerAngles.XY();
                }
            }
        }
    }

    public override void Act()
    {
        base.Act();
        // Backward input is scaled down first, so -1 with maxMoveBackSpeed 0.3 becomes -0.3. After
        // that the vector is clamped to length 1, so (1,1) becomes about (0.707,0.707).
        if (moveDirection.y < 0)
        {
            moveDirection.y *= maxMoveBackSpeed;
        }
        if (moveDirection.magnitude > 1) moveDirection.Normalize();
        Move();
        UpdateAnimator();
    }

    protected virtual void UpdateAnimator()
    {
        // Above 0.3 of turn input, a constant 0.3 is stored in addition to the smoothed speed. It
        // is taken off before blending toward y × speedMultiplyer and added back after.
        // RotateModel gets the value without it.
        float speed = animal.animator.GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0);
        float mult = Mathf.Lerp(speed, moveDirection.y * speedMultiplyer, Time.deltaTime * 12);
        animal.animator.SetFloat("moveForward", mult + ( Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0));
        animal.animator.SetFloat("rotate", moveDirection.x);

        RotateModel(mult);

    }
    
    protected virtual void Move()
    {
        Transform animalTransform = animal.transform;
        float multForward = 1;
        // Climbing slows movement by the body's tilt: 30° from world up gives 1 − 30/90 ≈ 0.67,
        // and 90° stops forward motion.
        if (animalTransform.forward.y > 0) multForward = 1 - Vector3.Angle(Vector3.up, animalTransform.up) / 90;
        Vector3 forward = animalTransform.forward * moveDirection.y * moveSpeed * speedMultiplyer * refreshTime * multForward;
        animalTransform.position += forward;
        animalTransform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    private Vector3 CapsuleCast(Vector3 velocity)
    {
        List<RaycastHit> hits = new List<RaycastHit>();

        foreach (CapsuleCollider capsuleCollider in capsules)
        {
            Vector3 upAxis = capsuleCollider.transform.up;

            // CapsuleCollider.direction is 0 for the X axis, 1 for Y and 2 for Z. The default
            // assignment covers Y.
            switch (capsuleCollider.direction)
            {
                case 0:
                    upAxis = capsuleCollider.transform.right;
                    break;

                case 2:
                    upAxis = capsuleCollider.transform.forward;
                    break;
            }

            // The sweep starts one velocity behind the center and covers twice the velocity
            // length, so it spans from the previous step to the next.
            Vector3 point = capsuleCollider.transform.TransformPoint(capsuleCollider.center) - velocity;
            Vector3 upOffset  = upAxis * capsuleCollider.height / 2f;
            
            
            Vector3 pointTop = point + upOffset;
            Vector3 pointBottom = point - upOffset;

            RaycastHit hit;
            if (Physics.CapsuleCast(pointTop, pointBottom, capsuleCollider.radius, velocity, out hit, (velocity * 2).magnitude, moveMask, QueryTriggerInteraction.Ignore))
            {
                hits.Add(hit);
            }
        }

        if (hits.Count > 0)
        {
            float minDistance = Mathf.Infinity;
            RaycastHit first = new RaycastHit();

            foreach (RaycastHit hit in hits)
            {
                if (hit.distance < minDistance)
                {
                    minDistance = hit.distance;
                    first = hit;
                }
            }
            
            // With velocity (0,0,1) and a nearest hit at distance 1.5, this returns the position
            // plus (0,0,0.5). With no hit it returns the full step.
            return transform.position + velocity * (minDistance - velocity.magnitude);
        }
        return transform.position + velocity;
    }

    private void RotateModel(float forward)
    {
        if (forward > 0 && rotateZ)
        {
            Transform animalModel = animal.animator.transform;
            float zRotation = -zRotateAngle * forward * moveDirection.x;
            // Unity reports negative roll as values near 360. A target of −15 becomes 345 when the
            // current roll is, for example, 350, so the blend moves toward the near value instead
            // of sweeping across the full range.
            if (animalModel.eulerAngles.z > 180)
            {
                zRotation += 360;
            }
            animalModel.eulerAngles = Vector3.Lerp(animalModel.eulerAngles, animalModel.eulerAngles.XY(zRotation), Time.deltaTime * 4);
            float zPos = animalModel.eulerAngles.z;
            if (zPos > 180) zPos -= 360;
            // The roll is mapped to −180..180 and scaled, so −15° with offset 2 and angle 30 gives
            // −1.
            zPos *= zRotateOffset / zRotateAngle;
            animalModel.localPosition = animalModel.localPosition.YZ(zPos);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        // Resets the animator object's local pose, clearing the banking and offset that
        // RotateModel applied.
        Transform animalModel = animal.animator.transform;
        animalModel.localRotation = Quaternion.identity;
        animalModel.localPosition = Vector3.zero;
    }
}
