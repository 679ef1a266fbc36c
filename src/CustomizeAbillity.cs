using UnityEngine;

/// <summary>
/// A choice of look, saved under the class name and applied with Set.
/// </summary>
public abstract class CustomizeAbillity : Ability
{
    public int selected;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        selected = PlayerPrefs.GetInt(GetType().Name + "Selected");
        Set();
    }

    protected abstract void Set();

    public void Select(int index)
    {
        selected = index;
        PlayerPrefs.SetInt(GetType().Name + "Selected", selected);
        Set();
    }
}
