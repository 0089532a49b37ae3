using System.Linq;
using UnityEngine;
using Xunit;

public class RockTests : Scene
{
    const int RockLayer = 8;

    protected static GameObject Node(Vector3 position, int layer = RockLayer, int rocksToGive = 3)
    {
        var node = Shatterable(position).gameObject;
        node.layer = layer;
        node.AddComponent<RockNode>().rocksToGive = rocksToGive;
        return node;
    }

    [Fact]
    public void J5_MinesTheNodesInRangeOnTheRockLayer()
    {
        PlayerPrefs.SetInt("NodesKilled", 4);
        var rock = Set(Add<Rock>(), "text", Text());
        var fractures = new GameObject("Fractures").transform;
        var miner = Add<RockDestroyer>();
        // A mask, 1 << 8, for RockLayer.
        Set(miner, "rockLayer", (LayerMask)(1 << RockLayer));
        Set(miner, "rockHandler", rock);
        Set(miner, "rockFractures", fractures);
        // near, at 4, should be mined. far, at 9, should be left. otherLayer, at 2, is near but on
        // layer 0, so it should be skipped.
        var near = Node(new Vector3(0, 0, 4));
        var far = Node(new Vector3(0, 0, 9));
        var otherLayer = Node(new Vector3(0, 2, 0), layer: 0);
        Engine.Frame();

        Press(KeyCode.Mouse1);
        Assert.False(near);
        Assert.True(far && otherLayer);
        // 7 is the stored 4 plus 3 from the one mined node.
        Assert.Equal((7, 3), (rock.nodesRemoved, rock.totalNodes));
        Assert.Equal("7", ((TMPro.TMP_Text)Get(rock, "text")).text);
        Assert.All(Enumerable.Range(0, fractures.childCount), i => Assert.StartsWith("Cube_Shard", fractures.GetChild(i).name));
        // The node's own ShatterSystem shatters it once: its shards cover the cube's surface of 6 once.
        Assert.Equal(6f, Enumerable.Range(0, fractures.childCount).Sum(i => Surface(fractures.GetChild(i).GetComponent<MeshFilter>().mesh).area), 3);
    }

    [Fact]
    public void J6_ShowsAndListsRocksOnlyNearTheShip()
    {
        var rock = Add<Rock>();
        Set(rock, "text", Text());
        var ship = Add<Ship>().transform;
        var node = Set(Add<RockEnablerDisabler>(), "detectionDistance", 10f);
        var mesh = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<MeshRenderer>();
        mesh.transform.parent = node.transform;
        // The ship is 20 away, past the detection distance of 10. Then it moves to 5 (inside) and
        // 15 (outside again).
        ship.position = new Vector3(0, 0, 20);
        Engine.Frame();
        Assert.False(mesh.enabled);
        Assert.Empty(rock.Rocks);

        ship.position = new Vector3(0, 0, 5);
        Engine.Frame();
        Assert.True(mesh.enabled);
        Assert.Equal(new[] { node.gameObject }, rock.Rocks);

        ship.position = new Vector3(0, 0, 15);
        Engine.Frame();
        Assert.False(mesh.enabled);
        Assert.Empty(rock.Rocks);
    }
}
