using UnityEngine;

public class ExamplePlayerDamage : MonoBehaviour
{
    [SerializeField] private HealthAdjuster healthAdjuster;
    [SerializeField] private int hitDamage;
    private bool hit;

    
    private void OnCollisionEnter(Collision collision)
    {
        // Check if the other object has a specific tag or is a player
        if (collision.gameObject.tag == "Player" && !hit)
        {
            // Damage is dealt
            hit = true;

            healthAdjuster.RemoveHealth(hitDamage);
            // Invoke finds the method by name, so renaming AllowNewHit silently stops hits being
            // re-enabled.
            Invoke("AllowNewHit", 3.0f);
        }
    }

    private void AllowNewHit()
    {
        hit = false;
    }
}
