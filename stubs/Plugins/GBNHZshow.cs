// Stand-in for the ad service plug-in that the game calls: no ad network is here, so no ad is
// shown; each request is written to the log with its place.
using UnityEngine;

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();

    public void Show(string place)
    {
        Debug.Log("Ads: no ad network here, no ad shown for \"" + place + "\"");
    }
}
