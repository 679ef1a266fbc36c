/*
 * Holds test controls for adding a reward, wiping saved preferences and reloading the scene, and
 * setting endurance regeneration from a slider; Start destroys the whole game object on its first
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotFinalVersionAddMoney : MonoBehaviour
{
    public Text sliderValue;
    public Slider slider;
    public bool hasSlider = false;

	void Start ()
    {
        Destroy(this.gameObject);	
	}
	
	public void AddMoney(int count)
    {
        LANRIDOR.GameManager.Instance.Reward(count);
    }

    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Application.loadedLevel);
    }

	void Update ()
    {
		if (hasSlider)
        {
            Player.Instance.GetAbility<Endurance>().regenRate = slider.value;
            sliderValue.text = slider.value.ToString();
        }
    }
	
}
