/*
 * Captures the next pressed key, including mouse and joystick buttons, and passes it to a
 * callback, one capture at a time.
 */
using System;
using System.Collections;
using UnityEngine;

public class KeybindScript : MonoBehaviour
{
    private bool isRebinding;
    private Action<KeyCode> keybindCallback;

    public void StartRebinding(Action<KeyCode> onKeySet)
    {
        // Calls made during a capture are ignored. The coroutine sets isRebinding before its first
        // yield, so the flag is already set when StartRebinding returns.
        if (!isRebinding)
        {
            keybindCallback = onKeySet;
            StartCoroutine(WaitForKeyPress());
        }
    }

    IEnumerator WaitForKeyPress()
    {
        isRebinding = true;
        Debug.Log("Waiting for key press... Press any key to bind.");

        while (true)
        {
            // Every KeyCode value is polled each frame, so the first pressed key in enum order
            // wins when several go down together.
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(key))
                {
                    Debug.Log($"New key assigned: {key}");
                    keybindCallback?.Invoke(key);
                    isRebinding = false;
                    yield break;
                }
            }
            yield return null;
        }
    }
}
