/*
 * Holds a sneak flag that each ToggleSneak call flips.
 */
using UnityEngine;

public class PlayerSneaking : MonoBehaviour
{
    [HideInInspector]
    public bool sneak;

    // The sneak button.
    public void ToggleSneak()
    {
        sneak = !sneak;
    }
}
