/*
 * Pulses this object's size back and forth between minScale and maxScale over time.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
    [SerializeField] private float minScale;
    [SerializeField] private float maxScale;
    [SerializeField] private float speed;

    private Vector3 initialScale;

    private void Start()
    {
        // Normalizing keeps only the direction: a scale of (1,1,1) becomes about 0.577 per axis,
        // so desiredScale sets the overall length.
        initialScale = transform.localScale.normalized;
    }

    private void Update()
    {
        var desiredScale = Mathf.Lerp(minScale, maxScale, Mathf.PingPong(Time.time * speed, 1f));
        transform.localScale = this.initialScale * desiredScale;
    }
}
