using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class Projectile : MonoBehaviour, IGrabListener, PooledObjectListener
{
	public Vector3 moveSpeed;
	public DeadlyObstacle obs;

	protected bool active = true;

	/// <summary>
	/// A grabbed projectile stops being deadly until the pool hands it back; on release it flies
	/// opposite to the release direction.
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
			obs.gameObject.SetActive(false);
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

	public void OnRelease()
	{
	}

	public void OnReset()
	{
		active = true;
		if(obs != null)
		{
			obs.gameObject.SetActive(true);
		}
	}
}
