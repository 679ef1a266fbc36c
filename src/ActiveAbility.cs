/*
 * Turns an ability on only while at least one activator object is registered and no deactivator
 * is, and recomputes that state every time the activator list changes. UpdateState derives the
 * flag, can toggle the whole GameObject, then calls OnActivate or OnDeactivate. For the player's
 * animal those two methods show or hide the canvas button and set whether it can be pressed.
 * Update drops destroyed activators each frame, and Act plays an optional sound on the animal's
 * audio source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveAbility : Ability
{
    public AudioClip actionSound;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    [Tooltip("Кнопка на канвасе. Только для игрока.")]
    public Button button;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Sprite buttonSprite;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    protected btnCd buttonCoolDown;

    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool disableButtonOnDeactivate = true;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool changeInteractableValue = true;

    /// <summary>
    /// Objects currently asking for activation. AddActivator keeps entries unique, and Update
    /// prunes entries whose objects were destroyed.
    /// </summary>
    [Header("Active")]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    [SerializeField]
    protected List<Object> activators;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        activators = new List<Object>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        if (playerAbility && !inMenu)
        {
            if (button != null)
            {
                // Passing true lets the search find the cooldown child even while it is inactive,
                // which UpdateState makes it whenever the ability is inactive.
                buttonCoolDown = button.GetComponentInChildren<btnCd>(true);
            }
        }

        // AbilityAwake empties activators, so unless one was added since then, this first pass
        // deactivates the ability and hides the player's button.
        UpdateState();
    }

    protected virtual void Update()
    {
        for (int i = 0; i < activators.Count; i++)
        {
            // Unity's overloaded == reports destroyed objects as null. The i-- re-checks the same
            // index after RemoveAt shifts the list down.
            if (activators[i] == null)
            {
                activators.RemoveAt(i);
                UpdateState();
                i--;
            }
        }
    }

    public override void Act()
    {
        base.Act();

        if (animal.audioSource != null && actionSound != null)
        {
            animal.audioSource.PlayOneShot(actionSound);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (animal == Player.Instance && !inMenu)
        {
            if (changeInteractableValue)
            {
                button.interactable = true;
            }

            if (disableButtonOnDeactivate)
            {
                button.gameObject.SetActive(true);
            }
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (animal == Player.Instance)
        {
            if (button != null)
            {
                if (changeInteractableValue)
                {
                    button.interactable = false;
                }

                if (disableButtonOnDeactivate)
                {
                    button.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("Button missing!");
            }
        }
    }

    protected override void UpdateState()
    {
        // Both conditions must hold. For example, 0 deactivators and 1 activator gives active,
        // while 1 deactivator and 3 activators gives inactive.
        active = deactivators.Count == 0 && activators.Count > 0;

        if (disableAbilityItself)
        {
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

        if (buttonCoolDown != null)
        {
            if (changeInteractableValue)
            {
                buttonCoolDown.gameObject.SetActive(active);
            }
        }
    }

    public void AddActivator(Object activator)
    {
        // A duplicate is ignored and does not trigger a state refresh.
        if (!activators.Contains(activator))
        {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(Object activator)
    {
        bool removed = false;
        // Removes every occurrence. The state is refreshed even when nothing was removed, and the
        // return value tells the caller whether anything was.
        while (activators.Remove(activator))
        {
            removed = true;
        }
        UpdateState();
        return removed;
    }

    public virtual void ClearActivators()
    {
        activators.Clear();
        UpdateState();
    }
}
