/*
 * Turns the carControls object on or off as the caller asks.
 */
using UnityEngine;

public class ActiveCarControls : MonoBehaviour
{
    public GameObject carControls;

    public void ToggleActivation(bool active)
    {
        carControls.SetActive(active);
    }
}
