/*
 * Sweeps this object back and forth about the vertical axis. Two coroutines hand off to each other
 * after each full sweep until StopRotation is called.
 */
using System.Collections;
using UnityEngine;

public class CameraRotateLeftRight : MonoBehaviour {
    public float rotationSpeed = 1, maxRotationAngle = 60;
    Quaternion initialRotation;

    bool canStop = false;

    void Start() {
        initialRotation = transform.rotation;
        // Turns by half the sweep first so later full sweeps swing evenly around the start. With
        // maxRotationAngle 60, the first turn is 30 and each sweep then covers 60 the other way,
        // staying within 30 either side.
        transform.RotateAround(new Vector3(0, 1, 0), Mathf.Deg2Rad * maxRotationAngle / 2);
        StartCoroutine("RotateLeft");

    }

    IEnumerator RotateRight() {
        if (!canStop) {
            float angle = 0.0F;
            // The step is rotationSpeed scaled by frame time, and angle tracks how far the current
            // sweep has gone.
            while (angle < Mathf.Deg2Rad * maxRotationAngle) {
                transform.RotateAround(new Vector3(0, 1, 0), Mathf.Deg2Rad * rotationSpeed * Time.deltaTime);
                angle += Mathf.Deg2Rad * rotationSpeed * Time.deltaTime;
                yield return null;
            }
            StartCoroutine("RotateLeft");
        }
    }

    IEnumerator RotateLeft() {
        if (!canStop) {
            float angle = 0.0F;
            while (angle > -Mathf.Deg2Rad * maxRotationAngle) {
                transform.RotateAround(new Vector3(0, 1, 0), -Mathf.Deg2Rad * rotationSpeed * Time.deltaTime);
                angle -= Mathf.Deg2Rad * rotationSpeed * Time.deltaTime;
                yield return null;
            }
            StartCoroutine("RotateRight");
        }
    }

    /// <summary>
    /// canStop is only read when a sweep starts, so the named StopCoroutine calls are what halt the
    /// sweep in progress.
    /// </summary>
    public void StopRotation() {
        canStop = true;
        StopCoroutine("RotateRight");
        StopCoroutine("RotateLeft");
    }
}
