/*
 * Logs "B" to the console when the component starts.
 */
using UnityEngine;

namespace VelleLia.ShatterSystem
{
    public class ScriptB : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("B");
        }
    }
}
