/*
 * Adds a hinge around the z axis to the nearest Rigidbody on this object or its parents, anchored
 * at that body's origin, so it turns in the screen plane.
 */
using UnityEngine;

public class RotatingAxe : MonoBehaviour
{
	private HingeJoint joint;

	void Start()
	{
		Rigidbody parentRigid = GetComponentInParent<Rigidbody>();
		joint = parentRigid.gameObject.AddComponent<HingeJoint>();
		joint.axis = new Vector3(0, 0, 1);
		joint.anchor = Vector3.zero;
		joint.connectedAnchor = Vector3.zero;
	}
}
