/*
 * Applies drag to the attached Rigidbody on every physics step, with separate coefficients for the
 * body's local x, y and z axes.
 */
using UnityEngine;

public class AerodynamicResistance : MonoBehaviour {

public Vector3 coefficients = new Vector3(3, 4, 0.5f); 

	void FixedUpdate ()
	{
		var localVelocity = transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
		var localVelocitySqr = new Vector3(Mathf.Abs(localVelocity.x), Mathf.Abs(localVelocity.y), Mathf.Abs(localVelocity.z)); // [Velocity Value *Velocity] 
		// Each local axis gets -2·c·v·|v|, so the force opposes motion and grows with speed
		// squared; for example, a local z speed of 10 with c.z 0.5 gives a force of -100.
		var localForce = Vector3.Scale(Vector3.Scale(localVelocity, localVelocitySqr), -2f * coefficients);
		GetComponent<Rigidbody>().AddForce(transform.TransformDirection(localForce)); // TransformDirection : Local to World Direction
	}
}
