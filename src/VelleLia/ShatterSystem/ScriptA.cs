/*
 * Logs "A" to the console when the component starts.
 */
using UnityEngine;

namespace VelleLia.ShatterSystem
{
    public class ScriptA : MonoBehaviour
    {
        public void Start()
        {
            Debug.Log("A");
        }
    }
}
