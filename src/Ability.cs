/*
 * Shared base for an animal's abilities: Awake finds the owning animal among the parents and
 * starts an empty deactivator list, and Start applies the state once. Any object can hold an
 * ability off with AddDeactivator; it becomes active again only when every holder has called
 * RemoveDeactivator.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every ability: finds its animal, and is active while no deactivator holds it.
/// </summary>
public class Ability : MonoBehaviour
{
    [Header("Ability")]
    public bool active;
    public bool disableAbilityItself = false;
    public int level;

    [HideInInspector]
    public Animal animal;
    [HideInInspector]
    public bool playerAbility;
    [HideInInspector]
    public bool inMenu;

    protected List<Object> deactivators;

    void Awake()
    {
        AbilityAwake();
    }

    void Start()
    {
        AbilityStart();
    }

    public virtual void AbilityAwake()
    {
        animal = GetComponentInParent<Animal>();
        playerAbility = animal is Player;
        // Scene index 0 is the menu, as GameManager treats it.
        inMenu = Application.loadedLevel == 0;
        // AddDeactivator and RemoveDeactivator use this list, so they must not run before Awake.
        deactivators = new List<Object>();
    }

    public virtual void AbilityStart()
    {
        UpdateState();
    }

    public virtual void Act()
    {
    }

    public virtual bool CheckItem(GameObject item)
    {
        return false;
    }

    public virtual void UncheckItem(GameObject item)
    {
    }

    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

    /// <summary>
    /// Only the player's abilities keep a level; it is saved under the ability's class name.
    /// </summary>
    public virtual void UpdateLevel()
    {
        if (playerAbility)
        {
            // The key is the class name plus Level, such as AttackAbilityLevel; a missing key
            // gives 0.
            level = PlayerPrefs.GetInt(GetType().Name + "Level");
        }
    }

    public void SetLevel(int _level)
    {
        // Saves, then reloads, so level only changes on the player's abilities.
        PlayerPrefs.SetInt(GetType().Name + "Level", _level);
        UpdateLevel();
    }

    protected virtual void UpdateState()
    {
        active = deactivators.Count == 0;

        if (disableAbilityItself)
        {
            // With disableAbilityItself the ability's own object switches on and off too.
            gameObject.SetActive(active);
        }
        if (active)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public void AddDeactivator(Object deactivator)
    {
        // A holder added twice counts once, so one RemoveDeactivator frees it.
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
        }
        UpdateState();
    }

    public void RemoveDeactivator(Object deactivator)
    {
        deactivators.Remove(deactivator);
        UpdateState();
    }
}
