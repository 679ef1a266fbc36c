using UnityEngine;

/// <summary>
/// Sells the levels of one of the player's abilities and shows the level on its Bar.
/// </summary>
public class AbilitiesShop : MonoBehaviour
{
    public Ability ability;
    // The price of each next level; its length is the highest level.
    public int[] prices;
    public Bar bar;

    public void Initialize()
    {
        ability.UpdateLevel();
        // Called while the tab may still be hidden, before the Bar's Awake.
        bar.Initialize();
        bar.Fill = ability.level;
    }

    public void Buy()
    {
        if (ability.level < prices.Length && LANRIDOR.GameManager.Instance.Buy(prices[ability.level]))
        {
            ability.SetLevel(ability.level + 1);
            bar.Fill = ability.level;
        }
    }
}
