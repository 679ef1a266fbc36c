/*
 * Shows a stat through its fill Image, which must be set before FillAmount is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatBar : MonoBehaviour
{
    public Image fill;

    /// <summary>
    /// The shown share, 0..1.
    /// </summary>
    public float FillAmount
    {
        get { return fill.fillAmount; }
        set { fill.fillAmount = value; }
    }
}
