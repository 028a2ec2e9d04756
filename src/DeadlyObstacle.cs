/*
 * Deadly when there is no parent Health, or while that Health is alive.
 */
using UnityEngine;

public class DeadlyObstacle : MonoBehaviour
{
	private Health health;
	private void Start()
	{
		health = this.GetComponentInParent<Health>();
	}

	public bool IsDeadly()
	{
		return health == null || health.Alive;
	}
}
