using UnityEngine;

public class CameraShake : MonoBehaviour {
    public Transform camTransform; // Transform of the camera to shake.

    public float shakeDuration;// How long the object should shake for.
    
    public float shakeAmount = 0.7f;    // Amplitude of the shake. A larger value shakes the camera harder.
    public float decreaseFactor = 1.0f;
    
    Vector3 originalPos;

	void Awake() {
		if (camTransform == null) {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	/// <summary>
	/// originalPos is captured on every enable, so the shake centres on the position at that
	/// moment.
	/// </summary>
	void OnEnable() {
		originalPos = camTransform.localPosition;
	}

    void Update() {
        if (shakeDuration > 0) {
			camTransform.localPosition = originalPos + (Random.insideUnitSphere * shakeAmount);
			// A duration of 0.5 with decreaseFactor 1 shakes for 0.5 s. Afterwards the position is
			// reset to originalPos every frame.
			shakeDuration -= Time.deltaTime * decreaseFactor;
		}
		else {
			shakeDuration = 0f;
			camTransform.localPosition = originalPos;
		}
    }

  
}
