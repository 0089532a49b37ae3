using UnityEngine;

/// <summary>
/// Plain serializable copy of shipName, shipLevel and maxPressure from ShipInfo.
/// </summary>
[System.Serializable]
public class ShipInfoData
{
    // Fields for internal serialized file data
    public string shipName;
    public int shipLevel;
    public int maxPressure;
}
