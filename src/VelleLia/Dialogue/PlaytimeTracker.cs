/*
 * Each frame sets the sibling Dialogue's PerformanceRate to the rock's totalNodes per second of
 * real time since Start, clamped to 0..1.
 */
using UnityEngine;

namespace VelleLia.Dialogue
{
    public class PlaytimeTracker : MonoBehaviour
    {
        private float sessionStartTime;
        private Dialogue dialogue;

        [SerializeField] private Rock rockHandler;
        public float SessionPlaytime => Time.realtimeSinceStartup - sessionStartTime;

        private void Start()
        {
            dialogue = GetComponent<Dialogue>();
            sessionStartTime = Time.realtimeSinceStartup;
        }

        private void Update()
        {
            // The +1 keeps the divisor at least 1; 3 nodes after 2 seconds gives 3 / 3 = 1.
            dialogue.PerformanceRate = Mathf.Clamp01(rockHandler.totalNodes / (SessionPlaytime + 1));
        }
    }
}
