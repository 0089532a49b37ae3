/*
 * On Awake, activates each listed object, then destroys its own GameObject, removing itself after
 * that one pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwakeEnabler : MonoBehaviour
{
    [SerializeField] private List<GameObject> objsToEnable = new();
    
    private void Awake()
    {
        foreach (var obj in objsToEnable) {
            obj.SetActive(true);    
        }
        
        Destroy(gameObject);
    }
}
