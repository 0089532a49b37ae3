/*
 * Shows a slider and fills it while the right mouse button is held, then hides and clears it on
 * release. Reaching holdTime triggers nothing, and holdTimer keeps growing while the button stays
 * down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialScript : MonoBehaviour
{
    [SerializeField] private Slider countdownSlider;
    [SerializeField] private float holdTime = 1f;  

    private float holdTimer = 0f;
    private bool isHolding = false;

    void Update()
    {
        if (Input.GetMouseButton(1))  
        {
            countdownSlider.gameObject.SetActive(true);
            isHolding = true;
            holdTimer += Time.deltaTime;  
            // For example, with holdTime 1, holding for 0.4 seconds gives a slider value of 0.4.
            countdownSlider.value = holdTimer / holdTime;

        }
        else if (isHolding)
        {
            ResetCountdown();
        }
    }

    void ResetCountdown()
    {
        isHolding = false;
        holdTimer = 0f;
        countdownSlider.gameObject.SetActive(false);
        countdownSlider.value = 0f;
    }
}
