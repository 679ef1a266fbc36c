/*
 * Loads the saved sound and music volumes on Awake, with each defaulting to 1, and shows them on
 * the settings sliders.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingsManager : MonoBehaviour
{
    private static SettingsManager instance;
    public static SettingsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SettingsManager>();
            }
            return instance;
        }
    }

    [Header("GUI")]
    public Slider soundSlider;
    public Slider musicSlider;

    [Header("Sounds")]
    public AudioSource[] soundEffects;
    public AudioSource music;

    public float soundVolume = 1;
    public float musicVolume = 1;


    void Awake()
    {
        LoadPlayerPrefs();
    }

    void LoadPlayerPrefs()
    {
        soundVolume = PlayerPrefs.GetFloat("soundVolume", 1);
        musicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
        // Setting a slider's value fires its onValueChanged listeners when the value changes, so
        // any handler hooked to these sliders runs here.
        soundSlider.value = soundVolume;
        musicSlider.value = musicVolume;
    }
}
