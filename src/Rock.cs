/*
 * Adds a gravity-scaled force to its rigidbody on every physics step.
 */
using UnityEngine;

public class Rock : MonoBehaviour {

	Rigidbody rb;
	void Awake(){
		rb = GetComponent<Rigidbody>();
	}
	
	void FixedUpdate(){
		rb.AddForce(Physics.gravity * rb.mass);
	}
}
