/*
 * Shows the dialogue's performance rate every frame, rounded to two decimals.
 */
using VelleLia.Dialogue;
using TMPro;
using UnityEngine;

public class PerfRateUIUpdater : MonoBehaviour
{
    [SerializeField] private Dialogue dialogue;
    [SerializeField] private TMP_Text text;

    void Update()
    {
        text.text = "PERFORMANCE RATE: " + RoundToTwoDecimalPlaces(dialogue.PerformanceRate).ToString();
    }
    
    private float RoundToTwoDecimalPlaces(float value)
    {
        // For example, 0.4567 becomes 45.67, rounds to 46, then becomes 0.46.
        return Mathf.Round(value * 100f) / 100f;
    }
}
