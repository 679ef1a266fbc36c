// Stand-in for the analytics plug-in that the game calls: each event is written to the log
// instead of being sent.
using UnityEngine;

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventStr(string eventText)
    {
        Debug.Log("Analytics event: " + eventText);
    }
}
