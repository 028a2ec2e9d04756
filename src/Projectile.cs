using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class Projectile : MonoBehaviour, IGrabListener
{
	public Vector3 moveSpeed;
	public DeadlyObstacle obs;

	protected bool active = true;

	/// <summary>
	/// A grabbed projectile stops being deadly; on release it flies opposite to the release
	/// direction.
	/// </summary>
	public void OnGrab(Vector3 position)
	{
		active = false;
		DisableObs();
	}

	public void DisableObs()
	{
		if(obs != null)
		{
			GameObject.Destroy(obs);
		}
	}

	public void OnReleaseGrab(Vector3 direction)
	{
		moveSpeed = -direction;
	}

	public void OnTriggerEnter(Collider other)
	{
		Projectile otherProj = other.GetComponentInParent<Projectile>();
		
		// An active projectile hit by one that has been grabbed and thrown loses its deadly
		// obstacle.
		if(active && otherProj && !otherProj.active)
		{
			DisableObs();
		}
	}

	public void Update()
	{
		transform.position += moveSpeed * Time.deltaTime;	
	}
}
