/*
 * Shows the count of removed nodes on a text label every frame. The count is loaded from
 * PlayerPrefs on Awake and saved back on application quit.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Rock : MonoBehaviour
{
    public int nodesRemoved;
    public int totalNodes;

    public List<GameObject> Rocks = new List<GameObject>();

    [SerializeField] private TMP_Text text;

    private void Awake()
    {
        nodesRemoved = PlayerPrefs.GetInt("NodesKilled");
    }

    private void Update()
    {
        text.text = nodesRemoved.ToString();
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("NodesKilled", nodesRemoved);
    }
}
