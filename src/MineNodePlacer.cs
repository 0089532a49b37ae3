using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs once at Start and places at most one mineNodePrefab per mesh vertex that passes the wall
/// and spacing tests.
/// </summary>
public class MineNodePlacer : MonoBehaviour
{
    public GameObject mineNodePrefab; // Prefab for mine nodes
    public float nodeSpacing = 5.0f; // Distance between nodes
    public LayerMask caveLayer; // Layer for cave surfaces
    public float maxRaycastDistance = 2.0f; // Max distance for raycast

    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector3> normals = new List<Vector3>();
    void Start()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null || meshFilter.mesh == null)
        {
            Debug.LogError("No mesh found on this GameObject.");
            return;
        }

        Mesh mesh = meshFilter.mesh;
        vertices.AddRange(mesh.vertices);
        normals.AddRange(mesh.normals);

        PlaceMineNodes();
    }

    void PlaceMineNodes()
    {
        for (int i = 0; i < vertices.Count; i++)
        {
            Vector3 worldPosition = transform.TransformPoint(vertices[i]);
            // vertices and normals share indices. TransformDirection applies rotation only, so
            // scale does not skew the normal.
            Vector3 worldNormal = transform.TransformDirection(normals[i]);

            if (IsWallSurface(worldPosition, worldNormal, out RaycastHit wallHit))
            {
                if (CanPlaceNode(worldPosition, nodeSpacing, wallHit.collider))
                {
                    // The node's forward axis points along the outward vertex normal.
                    Instantiate(mineNodePrefab, worldPosition, Quaternion.LookRotation(worldNormal));
                }
            }
        }
    }

    bool IsWallSurface(Vector3 position, Vector3 normal, out RaycastHit hit)
    {
        // A wall is a caveLayer hit within maxRaycastDistance along the normal whose hit normal
        // has |y| < 0.5, meaning the surface is within 30° of vertical. A normal of (0.9, 0.3, 0)
        // passes and (0, 0.7, 0.7) fails.
        if (Physics.Raycast(position, normal, out hit, maxRaycastDistance, caveLayer))
        {
            return Mathf.Abs(hit.normal.y) < 0.5f; // Only place on vertical walls
        }
        return false;
    }

    bool CanPlaceNode(Vector3 position, float radius, Collider wall)
    {
        // Any caveLayer collider within nodeSpacing, other than the wall the node goes on, blocks
        // placement. Placed nodes keep their distance from each other only if the prefab's
        // collider is on caveLayer.
        Collider[] hitColliders = Physics.OverlapSphere(position, radius, caveLayer);
        return System.Array.TrueForAll(hitColliders, c => c == wall); // Ensure no other cave colliders are within spacing range
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // vertices is filled at Start, so these spheres appear only in play mode.
        foreach (Vector3 vertex in vertices)
        {
            Gizmos.DrawSphere(transform.TransformPoint(vertex), 0.1f);
        }
    }
}
