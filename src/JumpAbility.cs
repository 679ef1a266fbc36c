/*
 * Makes a jump ability that registers itself as its own activator, so it stays active until
 * something deactivates it. Act costs 10 endurance when an Endurance ability exists, fires the
 * "jump" animator trigger and starts a coroutine. That coroutine blocks MoveAbility with a
 * deactivator, drives the rigidbody velocity from two curves for duration seconds, then removes
 * the deactivator.
 */
using System.Collections;
using UnityEngine;

public class JumpAbility : ActiveAbility
{
    private MoveAbility move;
    private Endurance endurance;

    private Coroutine jumpCoroutine;
    private bool wasKinematic;

    public float duration = 1f;
    public AnimationCurve heightCurve;

    public float jumpHeight = 5f;
    public AnimationCurve lengthCurve;

    public float jumpLength = 3f;
    public float jumpMultiplier = 1f;

    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();
        AddActivator(this);
        UpdateLevel();
    }

    public override void Act()
    {
        base.Act();
        StartCoroutine(JumpCoroutine());
        if (endurance != null) endurance.Value -= 10;
        animal.animator.SetTrigger("jump");
    }

    private IEnumerator JumpCoroutine()
    {
        move.AddDeactivator(this);
        float time = Time.time;
        Vector3 startPos = animal.transform.position;
        // progress runs from 0 to 1. With duration 1, a frame 0.5 s in evaluates both curves at
        // 0.5, and the loop ends once that time is used up.
        while (time + duration >= Time.time)
        {
            float progress = (Time.time - time) / duration;
            animal.rb.velocity = animal.transform.forward * lengthCurve.Evaluate(progress) + animal.transform.up * heightCurve.Evaluate(progress);
            yield return 0;
        }
        StopJumpCoroutine();
    }

    private void StopJumpCoroutine()
    {
        if (jumpCoroutine != null) StopCoroutine(jumpCoroutine);
        move.RemoveDeactivator(this);
    }
}
