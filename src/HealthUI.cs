using TMPro;
using UnityEngine;

public class HealthUI : MonoBehaviour
{
    [SerializeField] private Ship ship;
    [SerializeField] private TMP_Text healthText;

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame from the ship's current value.
        healthText.text = "SHIP HEALTH: " + ship.currentHealth.ToString();
    }
}
