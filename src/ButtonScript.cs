/*
 * Switches a tabbed settings screen: a caller passes a tab name, and EnablePanel first resets all
 * four buttons and panels, then shows the matching panel and disables its button so the open tab
 * can't be picked again. The shared GamePanel is activated on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour
{
    [Header("Buttons")]
    [SerializeField] private Button GeneralButton;
    [SerializeField] private Button AudioButton;
    [SerializeField] private Button VideoButton;
    [SerializeField] private Button KeybindsButton;

    [Header("Game Objects")]
    [SerializeField] private GameObject GamePanel;
    [SerializeField] private GameObject GeneralPanel;
    [SerializeField] private GameObject AudioPanel;
    [SerializeField] private GameObject VideoPanel;
    [SerializeField] private GameObject KeybindsPanel;

    /// <summary>
    /// Names match exactly and case-sensitively; any other string, including null, leaves every tab
    /// panel hidden and all four buttons enabled.
    /// </summary>
    public void EnablePanel(string panelName)
    {
        GeneralButton.interactable = true;
        AudioButton.interactable = true;
        VideoButton.interactable = true;
        KeybindsButton.interactable = true;

        GeneralPanel.SetActive(false);
        AudioPanel.SetActive(false);
        VideoPanel.SetActive(false);
        KeybindsPanel.SetActive(false);
        GamePanel.SetActive(true);

        // For example, "Audio" ends with only AudioPanel shown and AudioButton greyed out.
        switch (panelName)
        {
            case "General":
                GeneralButton.interactable = false;
                GeneralPanel.SetActive(true);       
                break;

            case "Audio":
                AudioButton.interactable = false;
                AudioPanel.SetActive(true);
                break;
            
            case "Video":
                VideoButton.interactable = false;
                VideoPanel.SetActive(true);
                break;
            
            case "Keybinds":
                KeybindsButton.interactable = false;
                KeybindsPanel.SetActive(true);
                break;
        }

    }
}
