/*
 * Destroys its GameObject after a random delay between minTime and maxTime, picked once in Start.
 */
using UnityEngine;

public class ShardDestruction : MonoBehaviour
{
    public float minTime, maxTime;
    void Start()
    {
        float destroyTime = Random.Range(minTime, maxTime);
        Invoke("DestroyShard", destroyTime);
    }

    void DestroyShard()
    {
        Destroy(gameObject);
    }
}
