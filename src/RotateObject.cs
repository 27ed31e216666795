using UnityEngine;

// Spins its object about its own x axis while enabled, as a tyre turns.
public class RotateObject : MonoBehaviour
{
    public float speed = 360f; // degrees a second

    void Update()
    {
        // At 360 a second, a 0.02 s frame turns 7.2 degrees; at time scale 0 it does not turn.
        transform.RotateAround(transform.TransformDirection(new Vector3(1, 0, 0)), Mathf.Deg2Rad * speed * Time.deltaTime);
    }
}
