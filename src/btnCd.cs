using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button's cooldown overlay: the button is not interactable and the overlay's fill shows the
/// share of time left.
/// </summary>
public class btnCd : MonoBehaviour
{
    Button button;
    Image overlay;
    float duration;
    float endTime;

    public void SetTimer(float seconds)
    {
        button = GetComponentInParent<Button>();
        overlay = GetComponent<Image>();
        button.interactable = false;
        duration = seconds;
        endTime = Time.time + seconds;
        overlay.fillAmount = 1;
    }

    void Update()
    {
        if (button != null)
        {
            if (endTime > Time.time)
            {
                overlay.fillAmount = (endTime - Time.time) / duration;
            }
            else
            {
                overlay.fillAmount = 0;
                button.interactable = true;
                button = null;
            }
        }
    }
}
