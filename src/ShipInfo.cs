using TMPro;
using UnityEngine;

/// <summary>
/// Fixed stats per ship type, created through Create &gt; Ship System &gt; Ship Info.
/// </summary>
[CreateAssetMenu(menuName = "Ship System/Ship Info")]
public class ShipInfo : ScriptableObject
{
    // Fields that will always be the same respective to given ship
    public string shipName;
    public int shipLevel;
    public int maxPressure;
    public int shipCost;
    public bool canUseBoosters;
}
