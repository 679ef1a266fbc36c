/*
 * When shown, fills in the time since the mission started, as TimeSpan's default text, and the
 * score gained on the current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionStats : MonoBehaviour {
    public Text timeText;
    public Text gainedText;

    void OnEnable()
    {
        System.TimeSpan ts = System.TimeSpan.FromSeconds(Time.time - MissionManager.Instance.missionStartTime);
        timeText.text = ts.ToString();
        gainedText.text = LANRIDOR.GameManager.Instance.ScoresOnCurrentLevel.ToString();
    }
}
