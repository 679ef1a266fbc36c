/*
 * Sets up the level chosen in saved preferences and drives the mission HUD. Awake reads whether
 * mission mode is on, keeps only the saved level's Mission active and strips the others. It also
 * stamps the start time, which Update turns into the on-screen timer and MissionStats reads later.
 * Tasks report progress through SetProgress, which shows the mission name and then fades it out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour {
    private static MissionManager instance;
    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }
    public TaskType[] availableTasks;
    public Mission currentMission;
    public int currentLevel;

    [HideInInspector]
    public Mission[] levels;

    public Text missionName;
    public Text pauseMissionName;
    public Text anountKilledText;
    public GameObject arrow;

    public Text timer;
    public bool missionMode;

    [HideInInspector]
    public float missionStartTime;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public bool debugLevel;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public int levelToLoad;

    Coroutine missionInfoFadeCoroutine;
    void Awake ()
    {
        // Mission mode is on only when the saved value is 1, and it defaults to on.
        missionMode = PlayerPrefs.GetInt("MissionsMode", 1) == 1;
        if (missionMode == false)
        {
            pauseMissionName.text = "Free play";
        }
        levels = GetComponentsInChildren<Mission>();
        currentLevel = PlayerPrefs.GetInt("levelCurrent");
        // A saved index past the last level falls back to the last one.
        if (currentLevel >= levels.Length) currentLevel = levels.Length - 1;
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].gameObject.SetActive(i == currentLevel);
            levels[i].track.enabled = i == currentLevel;
            if (i != currentLevel)
            {
                // Inactive levels lose their track colliders and animators so they cannot trigger
                // or animate anything; the level is already inactive, so inactive ones are searched.
                Collider[] colls = levels[i].track.GetComponentsInChildren<Collider>(true);

                foreach (Collider c in colls)
                {
                    Destroy(c);
                }

                Animator[] anims = levels[i].track.GetComponentsInChildren<Animator>(true);

                foreach (Animator a in anims)
                {
                    Destroy(a);
                }
            }
        }
        missionStartTime = Time.time;
        // The analytics event uses a level number that counts from 1.
        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + (currentLevel + 1).ToString());
    }


    void Update()
    {
        System.TimeSpan ts = System.TimeSpan.FromSeconds(Time.time - missionStartTime);
        // TimeSpan.Minutes drops whole hours, so 75 seconds shows 01:15 and 3,675 seconds also
        // shows 01:15.
        timer.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);

    }

    public void Restart()
    {
        if (missionMode)
            Mission.Instance.Restart();
    }

    public void Reset()
    {
        if (missionMode)
        {
            // Progress is cleared from task 1 onward. With the index set to zero, NextTask moves
            // it to 1, saves that value and activates task 1.
            for (int i = 1; i < Mission.Instance.tasks.Count; i++)
            {
                Mission.Instance.tasks[i].ResetProgress();
            }
            Mission.Instance.currentTask = 0;
            Mission.Instance.NextTask();
        }
    }

    public void SetProgress(string _missionName,string _progress)
    {
        if (missionMode == false)
        {
            return;
        }
        missionName.text = _missionName;
        pauseMissionName.text = _missionName;
        // Stopping the running fade first means a new message always gets its full three visible
        // seconds.
        if (missionInfoFadeCoroutine != null) StopCoroutine(missionInfoFadeCoroutine);
        missionInfoFadeCoroutine = StartCoroutine(MissionInfoFadeCoroutine());
    }

    IEnumerator MissionInfoFadeCoroutine()
    {
        Color color = Color.white;
        missionName.color = color;
        // Realtime waits keep the fade running even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(3f);
        float startTime = Time.realtimeSinceStartup;
        while (startTime + 1f > Time.realtimeSinceStartup)
        {
            // Alpha falls evenly from 1 to 0 over one second of real time.
            color.a = startTime + 1f - Time.realtimeSinceStartup;
            missionName.color = color;
            yield return 0;
        }
        color.a = 0f;
        missionName.color = color;
    }
}
