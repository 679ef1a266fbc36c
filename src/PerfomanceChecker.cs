/*
 * Watches the frame rate and lowers physics cost when the game runs slowly. Instance finds an
 * existing component or creates one. Start moves it to the scene root, requests 200 fps, then
 * restores and applies the saved grade. It then starts a coroutine that keeps sampling the frame
 * count and raises, saves and reapplies the grade whenever a sample is too slow.
 */
using UnityEngine;
using System.Collections;

public class PerfomanceChecker : MonoBehaviour {

    private static PerfomanceChecker instance;
    public static PerfomanceChecker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PerfomanceChecker>();
                if (instance == null)
                {
                    instance = new GameObject("PerfomanceChecker", typeof(PerfomanceChecker)).GetComponent<PerfomanceChecker>();
                }
            }
            return instance;
        }
    }

    public bool isLowFps = false;
    public bool isVeryLowFps = false;
    [SerializeField]
    private int perfomanceGrade = 0;
    public static int PerfomanceGrade
    {
        get
        {
            return Instance.perfomanceGrade;
        }
    }
	// Use this for initialization
	void Start ()
    {
        transform.parent = null;
        Application.targetFrameRate = 200;

        perfomanceGrade = PlayerPrefs.GetInt("PerfomanceGrade", 0);
        UpdatePerfomanceGrade();

        StartCoroutine(CheckPerfomanceGrade());
	}
	
    IEnumerator CheckPerfomanceGrade()
    {
        yield return new WaitForSeconds(3f);
        float frames = Time.frameCount;

        // Starting 10000 frames back makes the first sample look fast, so no grade is raised
        // before a full 10-second window has been measured.
        float lastFramesCount = Time.frameCount - 10000f;
        while (true)
        {
            frames = Time.frameCount;

            // Fewer than 290 frames in the 10-second wait, about 29 fps, counts as slow; the extra
            // 3-second pause falls outside the next window because lastFramesCount is reset after
            // it.
            if (frames - lastFramesCount < 290f)
            {
                Debug.Log((frames - lastFramesCount).ToString() + " frames per 10 seconds");
                perfomanceGrade++;
                PlayerPrefs.SetInt("PerfomanceGrade", perfomanceGrade);
                UpdatePerfomanceGrade();
                yield return new WaitForSeconds(3f);
            }
            lastFramesCount = Time.frameCount;
            yield return new WaitForSeconds(10f);
        }
    }

    void UpdatePerfomanceGrade()
    {
        // Cases apply in order, so grade 0 ends at a 0.02 s physics step and any grade of 1 or
        // more ends at 0.03 s.
        for (int i = 0; i <= perfomanceGrade; i++)
        {
            switch (i)
            {
                case 0:
                    Time.fixedDeltaTime = 0.02f;
                    break;
                case 1:
                    Time.fixedDeltaTime = 0.03f;
                    break;
            }
        }
    }

}
