/*
 * Holds the current mission's ordered tasks and the index of the one in progress. In mission mode,
 * Start may generate a task and then activates the current task and the track. Game events reach
 * the active task through the static Progress. A completed task calls NextTask, which saves the
 * index and declares a win after the last task.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission : MonoBehaviour {
    private static Mission instance;
    public static Mission Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Mission>();
            }
            return instance;
        }
    }
    public bool generate;
    public Track track;
    public List<Task> tasks;
    public int currentTask;

    /// <summary>
    /// Returns false outside mission mode or once every task is passed; otherwise returns whether
    /// this event completed the active task.
    /// </summary>
    static public bool Progress(TaskType progressType, int count)
    {
        if (MissionManager.Instance.missionMode == false)
            return false;

        if (Instance.currentTask < Instance.tasks.Count)
        {
            return Instance.tasks[Instance.currentTask].SetProgress(progressType, count);
        }
        return false;
    }

    GamePrefabs gamePrefabs;
    void Start()
    {
        if (MissionManager.Instance.missionMode)
        {
            gamePrefabs = GamePrefabs.Instance;
            if (generate)
            {
                Generate();
            }
            tasks[currentTask].Activate();
            track.Activate();
        }
    }
    public void Restart()
    {
        PlayerPrefs.SetInt("Mission_" + name + "_progress", 0);
    }
    void Generate()
    {
        int difficulty = PlayerPrefs.GetInt("difficulty", 1);
        TaskType prevTaskType = TaskType.None;
        TaskType taskType = TaskType.None;
        // Draws again until the type is not None.
        while (taskType == TaskType.None || taskType == prevTaskType)
        {
            taskType = MissionManager.Instance.availableTasks.RandomItem();
        }
        // Difficulty is cut down to its truncated square root, so a saved difficulty of 10 gives
        // 3.
        tasks.Add(new Task(taskType, (int)Mathf.Sqrt(difficulty)));
        prevTaskType = taskType;
    }

    public void NextTask()
    {
        currentTask++;
        PlayerPrefs.SetInt("Mission_" + name + "_progress", currentTask);
        if (currentTask >= tasks.Count)
        {
            LANRIDOR.GameManager.Instance.Win();
        }
        else
        {
            tasks[currentTask].Activate();
        }
    }
}
