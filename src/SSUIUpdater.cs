/*
 * Rewrites the distance and pressure labels from the Ship's current values every frame, appending
 * "m" to the distance.
 */
using UnityEngine;
using TMPro;

public class SSUIUpdater : MonoBehaviour
{
    [SerializeField] private Ship ship;
    [SerializeField] private TMP_Text distText, pressText;

    private void Update()
    {
        distText.text = "Distance: " + ship.currentDistance.ToString() + "m";
        pressText.text = "Pressure: " + ship.currentPressure.ToString();
    }
}
