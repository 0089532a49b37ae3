/*
 * After delayBeforeFade seconds, fades a TMP text from fully opaque to invisible. If no text is
 * assigned, it falls back to a TextMeshProUGUI on the same object.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class TextFade : MonoBehaviour
{
    public TMP_Text text;  
    public float delayBeforeFade = 2f;  
    public float fadeDuration = 1f;  

    void Start()
    {
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }

        if (text != null)
        {
            StartCoroutine(FadeOutText());
        }
    }

    IEnumerator FadeOutText()
    {
        yield return new WaitForSeconds(delayBeforeFade);

        Color originalColor = text.color;
        float elapsedTime = 0f;

        // If fadeDuration is zero or less, the loop is skipped and the final line hides the text
        // at once.
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // For example, with fadeDuration 1, at 0.25 seconds alpha is 0.75. The starting alpha
            // is always 1, whatever the original was.
            float newAlpha = Mathf.Lerp(1f, 0f, elapsedTime / fadeDuration);
            text.color = new Color(originalColor.r, originalColor.g, originalColor.b, newAlpha);
            yield return null;
        }

        text.color = new Color(originalColor.r, originalColor.g, originalColor.b, 0f);
    }
}
