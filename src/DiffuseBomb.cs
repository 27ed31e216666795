/*
 * Shows a defuse button while the player stands in this trigger. Diffuse turns the player to the
 * parent's rotation, disables the trigger, plays the "diff" animation and hides the game UI for 9
 * seconds. After that the UI returns, and the parent object and the button are destroyed 2 seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiffuseBomb : MonoBehaviour {

    public GameObject btnDiffuse;
    public GameObject player;
    public GameObject GM;
    public GameObject gameUI;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            btnDiffuse.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            btnDiffuse.SetActive(false);
        }
    }

    public void Diffuse()
    {
        btnDiffuse.SetActive(false);
        player.transform.rotation = transform.parent.rotation;
        // Turning off the trigger means re-entering the zone can no longer bring the button back.
        GetComponent<BoxCollider>().enabled = false;
        player.GetComponent<Animator>().SetTrigger("diff");
        gameUI.SetActive(false);
        StartCoroutine(WaitForDiffuse(9f));
    }

    /// <summary>
    /// The whole sequence takes 9 + 2 = 11 seconds, from the press until the parent and button
    /// disappear.
    /// </summary>
    IEnumerator WaitForDiffuse(float time)
    {
        yield return new WaitForSeconds(time);
        gameUI.SetActive(true);
        Destroy(transform.parent.gameObject, 2);
        Destroy(btnDiffuse, 2f);
    }
}
