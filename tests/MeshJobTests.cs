using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelleLia.ShatterSystem;
using Xunit;

public class MeshJobTests : Scene
{
    /// <summary>
    /// Kept inactive so the template runs no scripts of its own; only its clones count in the
    /// scene.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    static List<GameObject> Named(string name) => Engine.objects.Where(o => o.name == name).ToList();

    [Fact]
    public void J7_ScattersWeightedCopiesAtTheMeshVertices()
    {
        var ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
        ground.transform.position = new Vector3(10, 0, 0);
        var scatter = ground.AddComponent<ScatterRocksOnMesh>();
        var parent = new GameObject("Rocks").transform;
        Set(scatter, "parentTransform", parent);
        Set(scatter, "numberOfRocks", 200);
        // The weights are 0.5, -1, -1 and 0. The test expects 0.5, 0.25, 0.25 and 0: the negative
        // entries split what is left of 1, and a weight of 0 is never picked.
        var rocks = new[] { 0.5f, -1f, -1f, 0f }.Select((chance, i) =>
            new ScatterRocksOnMesh.RockData { rockPrefab = Prefab("Rock" + i), spawnChance = chance }).ToList();
        Set(scatter, "rocks", rocks);
        Engine.Frame();

        Assert.Equal(new[] { 0.5f, 0.25f, 0.25f, 0f }, (List<float>)Get(scatter, "spawnChances"));
        Assert.Equal(200, parent.childCount);
        // The cube's corners in world space, shifted by the ground's position (10, 0, 0).
        var corners = ground.GetComponent<MeshFilter>().mesh.vertices.Select(v => ground.transform.TransformPoint(v)).ToList();
        Assert.All(Enumerable.Range(0, 200), i => Assert.Contains(parent.GetChild(i).position, corners));
        // 200 draws at chance 0.5 average 100. The range 70 to 130 leaves room for chance.
        Assert.InRange(Named("Rock0(Clone)").Count, 70, 130);
        Assert.NotEmpty(Named("Rock1(Clone)"));
        Assert.NotEmpty(Named("Rock2(Clone)"));
        Assert.Empty(Named("Rock3(Clone)"));
    }

    [Fact]
    public void J8_PlacesNodesOnlyOnWallsWithRoomAroundThem()
    {
        const int CaveLayer = 9;
        void Box(Vector3 center, Vector3 size)
        {
            var box = new GameObject("Cave").AddComponent<BoxCollider>();
            (box.center, box.size, box.gameObject.layer) = (center, size, CaveLayer);
        }
        // Vertices 0 and 2 face sideways, and vertex 1 faces up. Each has a 1-thick box 1 to 2
        // units out along its normal.
        var mesh = new Mesh
        {
            vertices = new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 20) },
            normals = new[] { Vector3.right, Vector3.up, Vector3.right },
        };
        var cave = new GameObject("Cave mesh");
        cave.AddComponent<MeshFilter>().sharedMesh = mesh;
        Box(new Vector3(1.5f, 0, 0), new Vector3(1, 4, 4));
        Box(new Vector3(0, 1.5f, 10), new Vector3(4, 1, 4));
        Box(new Vector3(1.5f, 0, 20), new Vector3(1, 4, 4));
        // This small box sits 0.4 above vertex 2 and takes its room, so only vertex 0 may get a
        // node.
        Box(new Vector3(0, 0.4f, 20), new Vector3(0.2f, 0.2f, 0.2f));
        // caveLayer is a mask, 1 << 9 = 512, not the layer number.
        var placer = cave.AddComponent<MineNodePlacer>();
        (placer.mineNodePrefab, placer.caveLayer) = (Prefab("Node"), 1 << CaveLayer);
        Engine.Frame();

        var node = Assert.Single(Named("Node(Clone)")).transform;
        Assert.Equal(Vector3.zero, node.position);
        Assert.Equal(Vector3.right, node.forward);
    }

    [Fact]
    public void J9_ShattersIntoShardsCoveringTheSurfaceThatFlyOutAndExpire()
    {
        var templates = Prefab("Templates");
        var shatter = Shatterable(new Vector3(3, 0, 0));
        Set(shatter, "componentTemplates", new List<MonoBehaviour> { templates.AddComponent<ScriptA>(), templates.AddComponent<ScriptB>() });
        shatter.shardParent = new GameObject("Shards").transform;
        shatter.Shatter();
        Engine.Frame();

        Assert.False(shatter);
        var shards = Named("Cube_Shard");
        Assert.InRange(shards.Count, 1, 4);
        float area = 0;
        foreach (var shard in shards)
        {
            Assert.Equal(shatter.shardParent, shard.transform.parent);
            var (shardArea, centre) = Surface(shard.GetComponent<MeshFilter>().mesh);
            area += shardArea;
            Assert.NotNull(shard.GetComponent<MeshRenderer>());
            Assert.True(shard.GetComponent<MeshCollider>().convex);
            var mesh = shard.GetComponent<MeshFilter>().mesh;
            // Every normal points away from the centre (3, 0, 0), so no shard is turned inside
            // out.
            Assert.All(mesh.vertices.Zip(mesh.normals), p => Assert.True(Vector3.Dot(p.Second, p.First - new Vector3(3, 0, 0)) > 0));
            Assert.True(Vector3.Dot(shard.GetComponent<Rigidbody>().velocity, centre - new Vector3(3, 0, 0)) > 0);
            Assert.NotNull(shard.GetComponent<ScriptA>());
            Assert.NotNull(shard.GetComponent<ShardDestruction>());
        }
        // The cube's six unit faces give an area of 6, so the shards cover the surface exactly
        // once.
        Assert.Equal(6f, area, 3);
        Engine.Frame();
        // The copied scripts log once each on the shard's first frame, giving one "A" and one "B"
        // per shard.
        Assert.Equal(shards.Count, Engine.log.Count(l => l == "A"));
        Assert.Equal(shards.Count, Engine.log.Count(l => l == "B"));
        // Shards outlive 0.9 seconds but are gone by 2.1 seconds.
        Engine.Run(0.9f);
        Assert.All(shards, s => Assert.True(s));
        Engine.Run(1.2f);
        Assert.All(shards, s => Assert.False(s));
    }

    [Fact]
    public void J9_ShardsOfALargeMeshKeepAllTheirVertices()
    {
        var shatter = Shatterable(Vector3.zero);
        var mesh = shatter.GetComponent<MeshFilter>().mesh;
        mesh.triangles = Enumerable.Repeat(mesh.triangles, 4000).SelectMany(t => t).ToArray();
        Set(shatter, "numberOfCuts", 1);
        shatter.Shatter();

        // 4000 times the cube's surface of 6, though each shard needs more than 65535 vertices.
        var shards = Named("Cube_Shard").Select(s => s.GetComponent<MeshFilter>().mesh);
        // The range allows for rounding in a float sum over many triangles.
        Assert.InRange(shards.Sum(m => Surface(m).area), 23990f, 24010f);
    }

    [Fact]
    public void J9_ListsShatterOnceAndAnimationEventsRunByName()
    {
        var first = Shatterable(Vector3.zero);
        var temp = Set(Add<TempListScript>(), "shatters", new List<ShatterSystem> { first });
        temp.DestroyAll();
        Engine.Frame();
        Assert.False(first);

        var (listed, ending) = (Shatterable(Vector3.zero), Shatterable(Vector3.zero));
        var recording = Add<RecordingShatter>();
        var animator = recording.gameObject.AddComponent<Animator>();
        var other = Add<Animator>();
        Set(recording, "shatterSystems", new List<ShatterSystem> { listed });
        Set(recording, "sSystem", ending);
        Set(recording, "eAnimator", other);
        Engine.Frame();
        int shards = Named("Cube_Shard").Count;
        recording.Shatter();
        Engine.Frame();
        Assert.False(listed);
        int afterFirst = Named("Cube_Shard").Count;
        recording.Shatter();
        // A second call adds no shards, so each listed system shatters only once.
        Assert.Equal(afterFirst, Named("Cube_Shard").Count);
        Assert.True(afterFirst > shards);

        recording.SetAnimator();
        // The message names are sent exactly as the script spells them.
        recording.SendMessage("EndSHatter");
        recording.SendMessage("CauseEndOfShot");
        Engine.Frame();
        Assert.True(animator.GetBool("Enab"));
        Assert.True(other.GetBool("Enab2"));
        Assert.False(ending);
    }
}
