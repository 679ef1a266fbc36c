using UnityEngine;

/// <summary>
/// Sells and selects the skins of the player's CustomizeAbillity; a bought skin is remembered.
/// </summary>
public class SkinsShop : MonoBehaviour
{
    public CustomizeAbillity customizeAbility;
    public int[] prices;
    // One mark per skin, shown on the selected one.
    public GameObject[] marks;

    public void Initialize()
    {
        Mark(customizeAbility.selected);
    }

    public void Buy(int index)
    {
        if (PlayerPrefs.GetInt("skinBought" + index) == 0)
        {
            if (!LANRIDOR.GameManager.Instance.Buy(prices[index]))
            {
                return;
            }
            PlayerPrefs.SetInt("skinBought" + index, 1);
        }
        customizeAbility.Select(index);
        Mark(index);
    }

    void Mark(int index)
    {
        for (int i = 0; i < marks.Length; i++)
        {
            marks[i].SetActive(i == index);
        }
    }
}
