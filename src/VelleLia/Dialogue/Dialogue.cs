/*
 * Every random interval, picks a line from one of three serialized lists according to
 * PerformanceRate and publishes it through currentDialogue for other components to poll. Start
 * clears the text and launches an endless coroutine that waits a random time between minTime and
 * maxTime, then calls PullDialogue. PerformanceRate is written from outside, by PlaytimeTracker
 * every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace VelleLia.Dialogue
{
    public class Dialogue : MonoBehaviour
    {
        [SerializeField] private List<string> goodDialogue = new List<string>();
        [SerializeField] private List<string> midDialogue = new List<string>();
        [SerializeField] private List<string> badDialogue = new List<string>();
        
        /// <summary>
        /// DialogueUIHandler compares this against its label, so the same line picked twice in a
        /// row is not treated as new.
        /// </summary>
        public string currentDialogue { get; private set; } 

        [Range(0f, 1f)] public float PerformanceRate;
        
        [SerializeField] private float minTime = 60f;
        [SerializeField] private float maxTime = 300f;
        
        private string level;
        private PlaytimeTracker ptTracker;

        private void Start()
        {
            currentDialogue = ""; 
            ptTracker = GetComponent<PlaytimeTracker>();
            
            StartCoroutine(PullDialogueAtRandomIntervals());
        }

        private IEnumerator PullDialogueAtRandomIntervals()
        {
            while (true)
            {
                // Float Random.Range includes both ends, so the defaults give a wait of 60 to 300
                // seconds.
                float delay = Random.Range(minTime, maxTime);
                yield return new WaitForSeconds(delay);
                PullDialogue();
            }
        }

        private void PullDialogue()
        {
            // Each bound is inclusive: 0.25 gives BAD, 0.5 MID, 0.7 GOOD; only a rate above 1
            // reaches NEUTRAL.
            if (PerformanceRate <= 0.25f)
            {
                level = "BAD";
                currentDialogue = GetRandomDialogue(badDialogue);
            }
            else if (PerformanceRate <= 0.5f)
            {
                level = "MID";
                currentDialogue = GetRandomDialogue(midDialogue);
            }
            else if (PerformanceRate <= 1)
            {
                level = "GOOD";
                currentDialogue = GetRandomDialogue(goodDialogue);
            }
            else
            {
                level = "NEUTRAL";
                currentDialogue = "No dialogue available.";
            }

            Debug.Log($"{level} | Performance Rate: {PerformanceRate} | New Dialogue: {currentDialogue}");
        }

        private string GetRandomDialogue(List<string> dialogueList)
        {
            if (dialogueList == null || dialogueList.Count == 0)
            {
                return "No dialogue available.";
            }

            // Integer Random.Range excludes its upper bound, so the index stays within 0 to Count
            // - 1.
            int randomIndex = Random.Range(0, dialogueList.Count);
            return dialogueList[randomIndex];
        }
    }
}
