using UnityEngine;
using VelleLia.ShatterSystem;

public class RockDestroyer : MonoBehaviour
{
    [SerializeField] private bool detectionRadiusVisible = false;
    [SerializeField] private float detectionRadius = 5f; // Radius to detect nearby objects
    [SerializeField] private LayerMask rockLayer; // Layer mask to filter rock nodes
    [SerializeField] private Rock rockHandler;
    [SerializeField] private bool doubleCheck;
    [SerializeField] private Transform rockFractures;
    public KeyCode destroyRockKey = KeyCode.Mouse1;

    void Update()
    {
        // Check if the destroy key was pressed
        if (Input.GetKeyDown(destroyRockKey))
        {
            DestroyNearbyRockNodes();
        }
    }

    /// <summary>
    /// Each press counts, shatters and destroys every collider on rockLayer within detectionRadius
    /// that has a RockNode. Colliders without one are skipped.
    /// </summary>
    private void DestroyNearbyRockNodes()
    {
        // Find all rock nodes within the detection radius
        Collider[] nearbyObjects = Physics.OverlapSphere(transform.position, detectionRadius, rockLayer);

        foreach (Collider obj in nearbyObjects)
        {
            // Check if the object has the RockNode component
            RockNode rockNode = obj.GetComponent<RockNode>();

            if (rockNode != null)
            {
                // The count runs first, while the RockNode can still be read. Destroy only takes
                // effect at the end of the frame.
                OnRockNodeDestroyed(rockNode.gameObject);

                // The node's own shatter system, else the first one among its children, gets
                // rockFractures as the shard parent and shatters the node once.
                if (rockNode.GetComponent<ShatterSystem>() != null)
                {
                    rockNode.GetComponent<ShatterSystem>().shardParent = rockFractures;
                    rockNode.GetComponent<ShatterSystem>().Shatter();
                }
                else if (rockNode.GetComponentInChildren<ShatterSystem>() != null)
                {
                    rockNode.GetComponentInChildren<ShatterSystem>().shardParent = rockFractures;
                    rockNode.GetComponentInChildren<ShatterSystem>().Shatter();
                }

                

                // Destroy the rock node
                Destroy(rockNode.gameObject);
            }
        }
    }

    void OnRockNodeDestroyed(GameObject rockObject)
    {
        // rocksToGive is added to both counters, but Rock saves only nodesRemoved.
        rockHandler.nodesRemoved += rockObject.GetComponent<RockNode>().rocksToGive;
        rockHandler.totalNodes += rockObject.GetComponent<RockNode>().rocksToGive;
    }

    void OnDrawGizmos()
    {
        if (detectionRadiusVisible == true)
        {
            // Draw detection sphere in the editor
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, detectionRadius);
        }
    }
}
