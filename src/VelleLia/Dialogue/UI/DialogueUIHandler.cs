/*
 * Polls Dialogue every frame and, when its currentDialogue differs from the label, copies it in,
 * shows the dialogue panel, speaks it through text to speech and schedules the panel to hide after
 * 20 seconds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

namespace VelleLia.Dialogue.UI
{
    public class DialogueUIHandler : MonoBehaviour
    {
        [SerializeField] private Dialogue dialogueHandler;
        
        [SerializeField] private TMP_Text dialogueText;
        [SerializeField] private GameObject dialogueObject;

        [SerializeField] private GoogleCloudTTS speakTTS;
        
        private void Update()
        {
            if (dialogueText.text != dialogueHandler.currentDialogue)
            {
                dialogueText.text = dialogueHandler.currentDialogue;
                ShowDialogue();
                speakTTS.Speak(dialogueHandler.currentDialogue);
            }
        }

        private void ShowDialogue()
        {
            dialogueObject.SetActive(true);
            
            Invoke(nameof(HideDialogue), 20);
        }
        
        private void HideDialogue()
        {
            dialogueObject.SetActive(false);

            // Under PlaytimeTracker's formula the rate is exactly zero only while totalNodes is
            // zero or less, so then the credits scene loads.
            if (dialogueHandler.PerformanceRate == 0)
            {
                SceneManager.LoadScene("End Credits");
            }
        }
    }
}
