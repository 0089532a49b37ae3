/*
 * While the right mouse button is held, fills a slider over holdTime seconds and loads
 * targetSceneName once it is full. Releasing early hides the slider and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SkipScene : MonoBehaviour
{
    [SerializeField] private Slider countdownSlider;
    [SerializeField] private float holdTime = 3f;
    [SerializeField] private string targetSceneName = "NextScene";

    private float holdTimer = 0f;
    private bool isHolding = false;

    void Update()
    {
        if (Input.GetMouseButton(1))
        {
            countdownSlider.gameObject.SetActive(true);
            isHolding = true;
            holdTimer += Time.deltaTime;  
            // For example, with holdTime 3, holding for 1.5 seconds gives a slider value of 0.5.
            countdownSlider.value = holdTimer / holdTime;

            if (holdTimer >= holdTime)
            {
                LoadTargetScene();
            }
        }
        else if (isHolding)
        {
            // Runs once per release, since ResetCountdown clears isHolding.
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

    void LoadTargetScene()
    {
        SceneManager.LoadScene(targetSceneName);
    }
}
