using UnityEngine;

/// <summary>
/// Acts by itself every refreshTime seconds of game time while active.
/// </summary>
public class PassiveAbility : Ability
{
    [Header("Passive")]
    public float refreshTime = 0.1f;
    [HideInInspector]
    public float delay;

    float timer;

    void Update()
    {
        // A delay holds the next Act back until it has run out.
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (active)
        {
            timer += Time.deltaTime;
            if (timer >= refreshTime)
            {
                timer -= refreshTime;
                Act();
            }
        }
    }
}
