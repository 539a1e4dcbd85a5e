/*
 * Spins the object about its local Z axis by AngularVelocity degrees per second, holding X and Y
 * rotation at zero.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
	public float AngularVelocity;
    
	private Transform _myTransform;
    private float _angle;
    
    void Awake() {
        _myTransform = transform;
    }

	void Update () {
        _angle += AngularVelocity * Time.deltaTime;
        _myTransform.localEulerAngles = new Vector3(0, 0, _angle);
	}
}
