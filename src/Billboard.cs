/*
 * Each frame while its renderer is visible to a camera, turns the object so it faces against the
 * main camera's view direction and shares the camera's up axis, keeping it flat to the screen.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

	private Camera myCamera;
	private bool allowBillboard = true;

	void Start()
	{
		myCamera = Camera.main;	
	}

	void Update()
	{
		if (allowBillboard)
			transform.LookAt (transform.position + myCamera.transform.rotation * Vector3.back,
			myCamera.transform.rotation * Vector3.up);
	}

	void OnBecameVisible ()
	   => allowBillboard = true;

	void OnBecameInvisible ()
	   => allowBillboard = false;	
}
