/*
 * Trigger zone that copies its distance and pressure onto the Ship whenever any collider enters
 * it.
 */
using UnityEngine;
using TMPro;

public class SSDistUpdater : MonoBehaviour
{
    [SerializeField] private int distance;
    [SerializeField] private int pressure;
    [SerializeField] private Ship ship;

    private void OnTriggerEnter(Collider other)
    {
        ship.currentDistance = distance;
        ship.currentPressure = pressure;
    }
}
