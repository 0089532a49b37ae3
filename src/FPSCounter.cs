using UnityEngine;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    private float elapsedTime = 0.0f;
    private float fpsAverage = 0.0f;
    private int frameCount = 0;
    public TMP_Text fpsText;

    void Update()
    {
        // Accumulates frame time; reset only after at least half a second has built up.
        elapsedTime += Time.deltaTime;
        frameCount++;

        // Update FPS value once per half second
        if (elapsedTime >= 0.5f)
        {
            // Example: 30 frames over 0.5 seconds gives 60 FPS.
            fpsAverage = frameCount / elapsedTime;  // Average FPS over the half second
            elapsedTime = 0.0f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// OnGUI can run several times per frame, so the text is rebuilt more often than the average
    /// changes.
    /// </summary>
    void OnGUI()
    {
        int fps = Mathf.RoundToInt(fpsAverage);
        string fpsDisplay = "FPS: " + fps.ToString();

        if (fpsText != null) {
            fpsText.text = fpsDisplay;
        }
        else
        {
            // Falls back to the immediate-mode label only when no text component is assigned.
            GUI.Label(new Rect(10, 10, 100, 20), fpsDisplay);
        }
    }
}
