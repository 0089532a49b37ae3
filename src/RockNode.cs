/*
 * Node data. RockDestroyer adds rocksToGive to the Rock counters when it destroys the node.
 */
using UnityEngine;

public class RockNode : MonoBehaviour
{
    public string RockType;

    public int rocksToGive;
}
