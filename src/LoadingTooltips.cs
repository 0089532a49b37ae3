/*
 * Shows a random tooltip at start and then at random intervals between minTime and maxTime, and
 * triggers the scene load shortly after starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LoadingTooltips : MonoBehaviour
{
    [SerializeField] private float minTime;
    [SerializeField] private float maxTime;
    [SerializeField] private TMP_Text tooltipText;

    [SerializeField] private List<string> tooltips = new();

    [SerializeField] private TeleportScene teleport;

    private bool isLoading;
    
    void Start()
    {
        PullTooltip();
        StartCoroutine(PullTooltipsAtRandomIntervals());
    }

    private IEnumerator PullTooltipsAtRandomIntervals()
    {
        // LoadScene runs once, 0.3 seconds after Start, while the loop below keeps cycling
        // tooltips.
        Invoke("LoadScene", 0.3f);
        
        while (true)
        {
            // The float overload of Random.Range includes both limits.
            float waitTime = Random.Range(minTime, maxTime);
            yield return new WaitForSeconds(waitTime);

            PullTooltip();
        }
    }

    private void LoadScene()
    {
        if (teleport == null) {
            return;
        }
        
        // The isLoading flag makes sure the load runs only once.
        if (!isLoading) {
            isLoading = true;
            teleport.Load();
        }
    }

    private void PullTooltip()
    {
        // The int overload excludes Count, so indexes run from 0 to Count-1, and an empty list
        // makes this throw.
        string text = tooltips[Random.Range(0, tooltips.Count)];
            
        tooltipText.text = text;
    }
}
