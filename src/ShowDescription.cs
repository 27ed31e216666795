/*
 * Show turns the description on and writes the text into its first Text component. A coroutine
 * turns it off again after two seconds of game time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShowDescription : MonoBehaviour
{
    public GameObject description;

    public void Show(string text)
    {
        description.SetActive(true);
        description.GetComponentInChildren<Text>().text = text;
        StartCoroutine(WaitForHide(2f));
    }

    IEnumerator WaitForHide(float time)
    {
        yield return new WaitForSeconds(time);
        description.SetActive(false);
    }
}
