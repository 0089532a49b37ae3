/*
 * Counts a TMP label up from 1 to 3, with half a second between steps, each time IncreaseRockNum
 * is called.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class Trailer_Rock_Increase : MonoBehaviour
{
    [SerializeField] private TMP_Text rockText;

    public void IncreaseRockNum()
    {
        // A second call starts another run alongside any unfinished one.
        StartCoroutine("RockNumber");
    }

    IEnumerator RockNumber()
    {
        rockText.text = "1";

        yield return new WaitForSeconds(.5f);
        rockText.text = "2";

        yield return new WaitForSeconds(.5f);
        rockText.text = "3";
    }
}
