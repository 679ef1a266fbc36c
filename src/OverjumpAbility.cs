/*
 * Carries the animal over an obstacle it is touching. CheckItem and UncheckItem keep a list of the
 * Obstacle components the trigger reports. When the ability is active, Act starts a coroutine that
 * makes the rigidbody kinematic, blocks MoveAbility, slides to the latest obstacle over
 * toTopDuration and then to its endPos over duration. StopOverjumpCoroutine undoes the block and
 * the kinematic flag, and it runs both at the end of a jump and on deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OverjumpAbility : Ability
{

    [Header("Overjump")]
    public PlayerTriggerCollider trigger;
    public float toTopDuration = 0.5f;
    public float duration = 0.5f;

    List<Obstacle> obstacles;
    MoveAbility move;
    Coroutine overjumpCoroutine;
    bool wasKinematic;



    public override void AbilityAwake()
    {
        base.AbilityAwake();

        disableAbilityItself = false;
        obstacles = new List<Obstacle>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        trigger.itemCheckers.Add(this);
        move = GetAbility<MoveAbility>();
    }


    public override void Act()
    {
        base.Act();

        if (!active)
        {
            return;
        }
        animal.animator.SetTrigger("overjump");
        // The handle is kept so that a new jump or OnDeactivate can stop this one.
        overjumpCoroutine = StartCoroutine(OverjumpCoroutine());
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        StopOverjumpCoroutine();
    }


    IEnumerator OverjumpCoroutine()
    {
        // StartCoroutine runs this part before it returns the new handle, so a jump still running
        // is stopped here and its kinematic flag is back before this one saves it.
        if (overjumpCoroutine != null)
        {
            StopOverjumpCoroutine();
        }
        // MoveAbility stays blocked until StopOverjumpCoroutine removes this deactivator.
        move.AddDeactivator(this);
        // Saved so StopOverjumpCoroutine can restore whatever the body had before the jump.
        wasKinematic = animal.rb.isKinematic;
        animal.rb.isKinematic = true;
        Obstacle targetObstacle = obstacles.LastItem();
        float t = Time.time;
        var startPos = animal.transform.position;
        // The last frame in the loop can come before the end, so the target is set after it.
        while (t + toTopDuration >= Time.time)
        {
            // With toTopDuration 0.5, a frame 0.25 seconds in gives progress 0.5, halfway to the
            // obstacle.
            float progress = (Time.time - t) / toTopDuration;
            animal.transform.position = Vector3.Lerp(startPos, targetObstacle.transform.position, progress);
            // Turning uses a fixed rate of twice deltaTime per frame rather than progress, so the
            // facing may not fully match the obstacle by the top.
            animal.transform.forward = Vector3.Lerp(animal.transform.forward, targetObstacle.transform.forward, Time.deltaTime * 2);
            yield return 0;
        }
        animal.transform.position = targetObstacle.transform.position;

        t = Time.time;
        startPos = animal.transform.position;
        while (t + duration >= Time.time)
        {
            float progress = (Time.time - t) / duration;
            animal.transform.position = Vector3.Lerp(startPos, targetObstacle.endPos.position, progress);
            yield return 0;
        }
        animal.transform.position = targetObstacle.endPos.position;
        // Ends the jump through the same cleanup as deactivation, which also clears the stored
        // handle.
        StopOverjumpCoroutine();
    }

    void StopOverjumpCoroutine()
    {
        if (overjumpCoroutine != null)
        {
            StopCoroutine(overjumpCoroutine);
            overjumpCoroutine = null;
        }
        move.RemoveDeactivator(this);
        animal.rb.isKinematic = wasKinematic;
    }

    public override bool CheckItem(GameObject item)
    {
        var obstacle = item.GetComponent<Obstacle>();
        if (obstacle != null)
        {
            // Duplicates are kept, and each UncheckItem call removes one entry.
            obstacles.Add(obstacle);
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        var obstacle = item.GetComponent<Obstacle>();
        if (obstacle != null)
        {
            obstacles.Remove(obstacle);
        }
    }
}
