/*
 * A single mission goal: its type, how many matching events it needs and how many have come in.
 * The constructor picks the goal size and display name from the type. Mission activates a task and
 * forwards events to SetProgress, which counts the matching ones, refreshes the HUD and moves the
 * mission on once the goal is met.
 */
using UnityEngine;

[System.Serializable]
public class Task
{

    public string name;
    bool completed;
    public TaskType type;
    public int difficulty = 0;
    public GameObject targetObject;
    [SerializeField]
    int progress = 0;
    public int neededProgress = 1;

    public Task(TaskType _type,int _difficulty)
    {
        difficulty = _difficulty;
        type = _type;
        switch(type)
        {
            case TaskType.Eat:
                // Random.Range with integers leaves out the upper bound, so difficulty 3 gives 1
                // or 2.
                neededProgress = Random.Range(1, difficulty);
                name = "Eat " + neededProgress + " times";
                break;
            case TaskType.KillPeacefulAnimal:
                neededProgress = Random.Range(1, difficulty);
                name = "Kill " + neededProgress + " peaceful animals";
                break;
            case TaskType.KillPredator:
                neededProgress = Random.Range(1, difficulty);
                name = "Kill " + neededProgress + " predators";
                break;
            case TaskType.KillBoss:
                name = "Hunt for human";
                neededProgress = 1;
                break;
            case TaskType.SaveHuman:
                // Gives 2 or 3, since the upper bound is left out.
                neededProgress = Random.Range(2, 4);
                name = "Save " + neededProgress + " humans";
                break;
        }
    }

    public bool Completed
    {
        get { return completed; }
    }

    public void ResetProgress()
    {
        progress = 0;
        completed = false;
    }


    public bool SetProgress(TaskType progressType, int count)
    {
        if (type == progressType)
        {
            progress += count;
        }
        MissionManager.Instance.SetProgress(name, progress.ToString() + "/" + neededProgress.ToString());
        // Runs for any event type, so a non-matching event can still complete a task whose
        // progress already meets its goal.
        if (progress >= neededProgress)
        {
            completed = true;
            Mission.Instance.NextTask();
            return true;
        }
        return false;
    }

    public Task Activate()
    {
        if (neededProgress < 1) neededProgress = 1;
        SpawnObjects();
        // A None event adds nothing but shows the starting count on the HUD, such as 0/2.
        SetProgress(TaskType.None, 0);
        return this;
    }

    void SpawnObjects()
    {
    }
}
