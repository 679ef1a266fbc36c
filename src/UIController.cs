/*
 * Drives the canvas's money text and progress panel. The instance is found once by search and then
 * cached; ShowProgress draws the bar through ResetProgressBar and keeps at most one pending hide
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIController : MonoBehaviour
{
    private static UIController instance;
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                // Searched again whenever none is cached or the cached one compares equal to null.
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public Text moneyText;

    [Header("Progress")]
    public GameObject progressPanel;
    public Image progressIcon;
    public Image progressFill;

    Coroutine hideProgressCoroutine;

    public void SetMoney(int money)
    {
        moneyText.text = money.ToString();
    }

    public void ResetProgressBar(Sprite icon, float progress)
    {
        progressPanel.SetActive(true);
        progressIcon.sprite = icon;
        progressFill.fillAmount = progress;
    }

    /// <summary>
    /// Unless keepShown, the panel hides showTime seconds after the last update.
    /// </summary>
    public void ShowProgress(Sprite icon, float progress, float showTime, bool keepShown)
    {
        ResetProgressBar(icon, progress);
        if (hideProgressCoroutine != null)
        {
            // Stops the earlier timer so it cannot hide a newer display: shown at 0 and again at
            // 1.5 with showTime 2, the panel hides at 3.5.
            StopCoroutine(hideProgressCoroutine);
        }
        hideProgressCoroutine = keepShown ? null : StartCoroutine(HideProgressCoroutine(showTime));
    }

    IEnumerator HideProgressCoroutine(float showTime)
    {
        yield return new WaitForSeconds(showTime);
        progressPanel.SetActive(false);
    }
}
