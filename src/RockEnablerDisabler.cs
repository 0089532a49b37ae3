/*
 * Shows this rock's child mesh and adds the rock to the scene's Rock.Rocks list while the Ship is
 * within detectionDistance. When the Ship is farther away, it hides the mesh and removes the rock
 * from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RockEnablerDisabler : MonoBehaviour
{
    [SerializeField] private float detectionDistance = 10;
    private Ship ship;
    private MeshRenderer mr;
    private Rock rockScript;

    /// <summary>
    /// Start must run before Update reads rockScript and ship. Each lookup takes any one object of
    /// that type.
    /// </summary>
    void Start()
    {
        rockScript = FindAnyObjectByType<Rock>();
        ship = GameObject.FindAnyObjectByType<Ship>();
    }

    // Update is called once per frame
    void Update()
    {
        float dist = Vector3.Distance(transform.position, ship.transform.position);

        if (dist <= detectionDistance)
        {
            mr = GetComponentInChildren<MeshRenderer>();
            mr.enabled = true;

            // The Contains check keeps a rock from being added twice while it stays in range.
            if (rockScript.Rocks.Contains(this.gameObject) == false)
            {
                rockScript.Rocks.Add(this.gameObject);
            }
        }

        if (dist >= detectionDistance)
        {
            mr = GetComponentInChildren<MeshRenderer>();
            mr.enabled = false;

            if (rockScript.Rocks.Contains(this.gameObject) == true)
            {
                rockScript.Rocks.Remove(this.gameObject);
            }
        }
    }
}
