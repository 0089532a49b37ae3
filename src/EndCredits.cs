/*
 * Scrolls credits at a fixed speed each frame and loads the main menu scene once the object
 * reaches a set height.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndCredits : MonoBehaviour
{
    
    [Tooltip("Speed at which the object moves.")]
    [SerializeField] private float speed = 5f;
    
    [Tooltip("Direction of movement.")]
    [SerializeField] private Vector3 direction = Vector3.up;
    
    [Tooltip("End Position")]
    [SerializeField] private Vector3 endPos;
    
    
    // Update is called once per frame
    void Update()
    {
        transform.Translate(direction * speed * Time.deltaTime);
        
        // Only endPos.y is compared, and it is checked against the world position.
        if (transform.position.y >= endPos.y) {
            SceneManager.LoadScene("Main Menu");
        }
    }
}
