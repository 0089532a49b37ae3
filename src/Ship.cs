using UnityEngine;

/// <summary>
/// The ship's current state, which the HUD, the damage scripts and the depth zones read and set.
/// </summary>
public class Ship : MonoBehaviour
{
    public int currentHealth;
    public int currentDistance;
    public int currentPressure;

    /// <summary>
    /// The ship's current level, set by SSUpgrader.
    /// </summary>
    public ShipInfo shipInfo;
}
