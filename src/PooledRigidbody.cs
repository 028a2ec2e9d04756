/*
 * Records the local pose and the Rigidbody velocities at Awake and restores them on each pool
 * reset, so a reused physics object starts again in the state it was first set up with.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class PooledRigidbody : MonoBehaviour, PooledObjectListener
{
	private Rigidbody body;
	private Vector3 defaultPos;
	private Quaternion defaultRot;
	private Vector3 defaultVelocity;
	private Vector3 defaultAngularVelocity;

	// Use this for initialization
	public void Awake()
	{
		body = GetComponent<Rigidbody>();
		defaultPos = transform.localPosition;
		defaultRot = transform.localRotation;
		defaultVelocity = body.velocity;
		defaultAngularVelocity = body.angularVelocity;
	}
	
	public void OnRelease()
	{
		
	}

	public void OnReset()
	{
		// Skipped when Awake found no Rigidbody.
		if(body != null)
		{
			transform.localPosition = defaultPos;
			transform.localRotation = defaultRot;
			body.velocity = defaultVelocity;
			body.angularVelocity = defaultAngularVelocity;
		}
	}
}
