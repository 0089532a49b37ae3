using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Buys the next listed ship level with collected rocks when upgradeButton goes down, and keeps the
/// bought level in a ship file that the next run loads.
/// </summary>
public class SSUpgrader : MonoBehaviour
{
    public KeyCode upgradeButton = KeyCode.U;

    [SerializeField] private Ship ship;
    [SerializeField] private Rock rockHandler;
    [Tooltip("Ship levels in level order.")]
    [SerializeField] private List<ShipInfo> shipLevels = new List<ShipInfo>();

    private string SavePath => Path.Combine(Application.persistentDataPath, "ShipInfo.json");

    private void Awake()
    {
        // Without a saved ship file the ship starts at the first listed level.
        ship.shipInfo = shipLevels[0];

        if (File.Exists(SavePath))
        {
            ShipInfoData data = JsonUtility.FromJson<ShipInfoData>(File.ReadAllText(SavePath));
            ship.shipInfo = shipLevels.Find(info => info.shipLevel == data.shipLevel) ?? shipLevels[0];
        }
    }

    private void Update()
    {
        if (!Input.GetKeyDown(upgradeButton))
        {
            return;
        }

        int nextIndex = shipLevels.IndexOf(ship.shipInfo) + 1;
        if (nextIndex >= shipLevels.Count)
        {
            Debug.Log($"{ship.shipInfo.shipName} is already the top level.");
            return;
        }

        ShipInfo next = shipLevels[nextIndex];
        if (rockHandler.nodesRemoved < next.shipCost)
        {
            Debug.Log($"Not enough rocks for {next.shipName}: {rockHandler.nodesRemoved} of {next.shipCost}.");
            return;
        }

        rockHandler.nodesRemoved -= next.shipCost;
        ship.shipInfo = next;

        ShipInfoData data = new ShipInfoData
        {
            shipName = next.shipName,
            shipLevel = next.shipLevel,
            maxPressure = next.maxPressure
        };
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));

        Debug.Log($"Ship upgraded to {next.shipName}, level {next.shipLevel}.");
    }
}
