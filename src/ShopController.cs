/*
 * Runs a tabbed shop panel. Start initializes every skins shop and then every abilities shop found
 * beneath it, and SelectTab shows one tab's panel with the active sprite while hiding and dimming
 * the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
	[System.Serializable]
	public class Tab
	{
		public GameObject panel;
		public Image button;
	}

	public Tab[] tabs;

	[HideInInspector]
	public int selectedTab;

	public Sprite activeTabSprite;
	public Sprite inactiveTabSprite;

	private AbilitiesShop[] abilitiesShops;
	private SkinsShop[] skinsShops;

	public void Start()
	{
		// The true argument includes shops on inactive tab panels.
		abilitiesShops = GetComponentsInChildren<AbilitiesShop>(true);
		skinsShops = GetComponentsInChildren<SkinsShop>(true);

		foreach (SkinsShop shop in skinsShops)
		{
			shop.Initialize();
		}

		foreach (AbilitiesShop shop in abilitiesShops)
		{
			shop.Initialize();
		}
	}

	void OnEnable()
	{
		// Each time the shop is enabled it reopens on the first tab.
		SelectTab(0);
	}

	public void SelectTab(int index)
	{
		foreach (Tab tab in tabs)
		{
			tab.panel.SetActive(false);
			tab.button.sprite = inactiveTabSprite;
		}

		tabs[index].panel.SetActive(true);
		tabs[index].button.sprite = activeTabSprite;
	}
}
