/*
 * Tests ship upgrades: ShipScene gives an SSUpgrader two ShipInfo levels (level 1 costs 0, level 2
 * costs 10) and a Rock counter, and pressing U tries to buy the next level with counted rocks. The
 * tests check the rock deduction, the log messages, the JSON file written to persistentDataPath
 * and the level loaded again after Engine.Reset.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests : Scene
{
    static ShipInfo Level(int level, int cost)
    {
        var info = ScriptableObject.CreateInstance<ShipInfo>();
        (info.shipName, info.shipLevel, info.maxPressure, info.shipCost) = ("Ship " + level, level, level * 3, cost);
        return info;
    }

    static (Ship, Rock) ShipScene()
    {
        var rock = Set(Add<Rock>(), "text", Text());
        var ship = Add<Ship>();
        var upgrader = ship.gameObject.AddComponent<SSUpgrader>();
        Set(upgrader, "ship", ship);
        Set(upgrader, "rockHandler", rock);
        Set(upgrader, "shipLevels", new List<ShipInfo> { Level(1, 0), Level(2, 10) });
        // One frame runs startup, which loads any saved level and the stored rock count.
        Engine.Frame();
        return (ship, rock);
    }

    [Fact]
    public void J12_BuysTheNextLevelSavesItAndTheNextRunLoadsIt()
    {
        // Twelve stored rocks become the starting count, so buying level 2 for 10 leaves 2.
        PlayerPrefs.SetInt("NodesKilled", 12);
        var (ship, rock) = ShipScene();
        Assert.Equal(1, ship.shipInfo.shipLevel);

        Press(KeyCode.U);
        Assert.Equal((2, 2), (ship.shipInfo.shipLevel, rock.nodesRemoved));
        Assert.Contains("Ship upgraded to Ship 2, level 2.", Engine.log);
        // Single requires the upgrade to have written exactly one file.
        var saved = JsonUtility.FromJson<ShipInfoData>(File.ReadAllText(Directory.GetFiles(Application.persistentDataPath).Single()));
        Assert.Equal(("Ship 2", 2, 6), (saved.shipName, saved.shipLevel, saved.maxPressure));

        Engine.Reset();
        Assert.Equal(2, ShipScene().Item1.shipInfo.shipLevel);
    }

    [Fact]
    public void J12_RefusesWithTooFewRocksAndAtTheTopLevel()
    {
        var (ship, rock) = ShipScene();
        rock.nodesRemoved = 9;
        Press(KeyCode.U);
        // Nine rocks against a cost of 10 refuses the upgrade and leaves both level and count
        // unchanged.
        Assert.Equal((1, 9), (ship.shipInfo.shipLevel, rock.nodesRemoved));
        Assert.Contains("Not enough rocks for Ship 2: 9 of 10.", Engine.log);

        rock.nodesRemoved = 25;
        Press(KeyCode.U);
        Press(KeyCode.U);
        // The first press spends 10 of 25, leaving 15. The second is refused at the top level and
        // spends nothing.
        Assert.Equal((2, 15), (ship.shipInfo.shipLevel, rock.nodesRemoved));
        Assert.Contains("Ship 2 is already the top level.", Engine.log);
    }
}
