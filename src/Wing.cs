/*
 * Lifts along the object's up axis, in proportion to the squared speed of the first Rigidbody
 * found on it or its ancestors; without one, it does nothing.
 */
using UnityEngine;

public class Wing : MonoBehaviour {

	private Rigidbody body;
	public float liftCoefficient;
	
	void Start () {
		Transform t = transform;
		while (t != null && t.rigidbody == null) t = t.parent;
		if (t != null) body = t.rigidbody;
	}
	
	void FixedUpdate () {
		if (body != null) {
			float lift = liftCoefficient * body.velocity.sqrMagnitude;
			body.AddForceAtPosition(lift * transform.up, transform.position);	
		}
	}
}
