/*
 * Adds to or subtracts from the ship's current health directly, without clamping to any range.
 */
using UnityEngine;

public class HealthAdjuster : MonoBehaviour
{
    [SerializeField] private Ship ship;
    public void AddHealth(int health)
    {
        ship.currentHealth += health;
    }

    public void RemoveHealth(int health)
    {
        ship.currentHealth -= health;
    }
}
