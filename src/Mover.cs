/*
 * Moves an object back and forth between its placed position and that position plus delta, using
 * eased progress from a shared curve. Delta is mirrored in x when the object's world scale is
 * negative. OnReset, run at Start and on each pool reset, captures both endpoints and the timing.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class Mover : MonoBehaviour, PooledObjectListener
{
	[SerializeField] public Vector3 delta = Vector3.right;
	[SerializeField] public float speedRatio = 1;

	private Vector3 p1;
	private Vector3 p2;
	private float startTime;
	private float pingPongDuration;
	private float timeRatio = 1;

	private Vector3 ComputeP2(Vector3 d)
	{
		return transform.position + d;
	}

	public void Start()
	{
		OnReset();
	}

	public void Update()
	{
		float elapsed = Time.time - startTime;
		// timeRatio is speed / d, so each leg of PingPong takes d / speed seconds. With d 4 and
		// speed 2, each leg takes 2 seconds.
		float t = UniqueInstance<CoreConstantsProvider>.Instance.constants.defaultMoverCurve.Evaluate(Mathf.PingPong(elapsed * timeRatio, 1f));
		Vector3 newPos = Vector3.Lerp (p1, p2, t);	

		transform.position = newPos;
	}

	public void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Gizmos.DrawLine(p1, p2);
		}
		else
		{
			Gizmos.DrawLine(transform.position, ComputeP2(delta));
		}
	}

	public void OnRelease()
	{
		
	}

	public void OnReset()
	{
		Vector3 usedDelta = this.delta;
		
		// Mirrors the motion for tiles flipped by a negative x scale.
		if(transform.lossyScale.x < 0)
		{
			usedDelta.x *= -1;
		}

		// The current position becomes the start point, and the cycle starts from it now, so
		// OnReset must run after the object is placed.
		this.p1 = transform.position;
		this.p2 = ComputeP2(usedDelta);
		this.startTime = Time.time;

		float d = (p2 - p1).magnitude;
		float speed = UniqueInstance<CoreConstantsProvider>.Instance.constants.defaultMoversSpeed * speedRatio;

		if(speed != 0)
		{
			this.pingPongDuration = d / speed;
		}
		else
		{
			this.pingPongDuration = 1;
		}

		// When the endpoints coincide, timeRatio keeps its previous value.
		if(d > 0)
		{
			this.timeRatio = speed / d;
		}
	}
}
