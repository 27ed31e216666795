/*
 * Holds only a public objectToOpen reference and defines no methods.
 */
using UnityEngine;

public class PoliceHitting : MonoBehaviour
{
    public GameObject objectToOpen;
}
