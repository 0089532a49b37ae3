/*
 * Shatters a list of ShatterSystems at once, can shatter a separate one, and sets boolean flags on
 * two animators.
 */
using System.Collections.Generic;
using VelleLia.ShatterSystem;
using UnityEngine;

public class RecordingShatter : MonoBehaviour
{
    [SerializeField] private List<ShatterSystem> shatterSystems = new();
    [SerializeField] private ShatterSystem sSystem;
    [SerializeField] private Animator eAnimator;

    public void Shatter()
    {
        foreach (ShatterSystem system in shatterSystems) {
            system.Shatter();
        }
        
        // Clearing the list makes any later Shatter call do nothing.
        shatterSystems.Clear();
    }

    public void SetAnimator()
    {
        // This sets the flag on this GameObject's own Animator, not on eAnimator.
        GetComponent<Animator>().SetBool("Enab", true);
    }
    
    void EndSHatter()
    {
        sSystem.Shatter();
    }

    void CauseEndOfShot()
    {
        eAnimator.SetBool("Enab2", true);
    }
}
