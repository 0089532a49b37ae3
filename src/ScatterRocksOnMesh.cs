/*
 * Spawns numberOfRocks prefabs at random vertices of this object's mesh and parents each one under
 * parentTransform. Start copies the vertices and normals, then NormalizeSpawnChances builds
 * spawnChances index for index with rocks, then ScatterRocks places the rocks.
 * GetWeightedRandomRock reads spawnChances, so it only works after normalization has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScatterRocksOnMesh : MonoBehaviour
{
    [System.Serializable]
    public class RockData
    {
        public GameObject rockPrefab;   // The rock prefab to instantiate
        [Range(0, 1)]
        public float spawnChance = -1f; // Probability of spawning this rock (0 to 1), -1 means auto-distribute
    }

    [Header("Rock Settings")]
    [SerializeField, Range(100, 1000)] private int numberOfRocks = 50;
    [SerializeField] private List<RockData> rocks = new List<RockData>();

    [SerializeField]
    private Transform parentTransform;

    private Mesh mesh;
    private List<Vector3> vertices;
    private List<Vector3> normals;
    private List<float> spawnChances;

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;

        if (mesh == null || rocks.Count == 0)
        {
            Debug.LogError("Mesh or Rock Prefab is missing.");
            return;
        }

        vertices = new List<Vector3>(mesh.vertices);
        normals = new List<Vector3>(mesh.normals);

        // Normalize and distribute probabilities
        NormalizeSpawnChances();

        // Scatter rocks
        ScatterRocks();
    }

    /// <summary>
    /// Example: chances 0.5, -1, -1 give a totalSpecified of 0.5 and two unspecified entries. Each
    /// unspecified entry gets (1 - 0.5) / 2 = 0.25, so the list becomes 0.5, 0.25, 0.25.
    /// </summary>
    private void NormalizeSpawnChances()
    {
        spawnChances = new List<float>();
        float totalSpecified = 0f;
        int unspecifiedCount = 0;

        // Calculate the total specified probabilities and count unspecified ones
        foreach (var rock in rocks)
        {
            if (rock.spawnChance >= 0)
            {
                spawnChances.Add(rock.spawnChance);
                totalSpecified += rock.spawnChance;
            }
            else
            {
                spawnChances.Add(-1);
                unspecifiedCount++;
            }
        }

        // Assign remaining probability to unspecified rocks
        if (unspecifiedCount > 0)
        {
            float remainingProbability = (1f - totalSpecified) / unspecifiedCount;

            for (int i = 0; i < spawnChances.Count; i++)
            {
                // Every negative input was stored as exactly -1, so this equality test finds all
                // unspecified entries.
                if (spawnChances[i] == -1) // Unspecified probability
                {
                    spawnChances[i] = remainingProbability;
                }
            }
        }
    }

    void ScatterRocks()
    {
        for (int i = 0; i < numberOfRocks; i++)
        {
            // The int overload of Random.Range excludes the upper bound, so indices run from 0 to
            // vertices.Count - 1.
            int vertexIndex = Random.Range(0, vertices.Count);
            Vector3 spawnPosition = transform.TransformPoint(vertices[vertexIndex]);
            Vector3 normal = transform.TransformDirection(normals[vertexIndex]);

            GameObject rockPrefab = GetWeightedRandomRock();
            GameObject rock = Instantiate(rockPrefab, spawnPosition, Quaternion.identity);
            rock.transform.parent = parentTransform;
        }
    }

    /// <summary>
    /// Adds up spawnChances until the running sum reaches Random.value. With chances 0.5, 0.25,
    /// 0.25, a value of 0.6 passes 0.5, stops at 0.75 and returns the second prefab.
    /// </summary>
    private GameObject GetWeightedRandomRock()
    {
        float randomValue = Random.value;
        float cumulativeProbability = 0f;

        for (int i = 0; i < rocks.Count; i++)
        {
            cumulativeProbability += spawnChances[i];

            if (randomValue <= cumulativeProbability)
            {
                return rocks[i].rockPrefab;
            }
        }

        // Default to the last rock if no match is found
        return rocks[rocks.Count - 1].rockPrefab;
    }
}
