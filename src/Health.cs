using System;
using UnityEngine;

public class Health : MonoBehaviour
{
	[SerializeField] private bool invincible;
	[SerializeField] private int initialHealth;
	
	public int CurrentHealth { get; private set; }

	public bool Alive
	{
		get { return CurrentHealth > 0; }
	}

	public void Start()
	{
		CurrentHealth = initialHealth;
	}

	public void TakeDamage(int damage)
	{
		// Invincible objects neither lose health nor notify listeners.
		if (invincible)
		{
			return;
		}
		
		// Health is clamped at 0, so extra damage cannot push it negative. Alive becomes false at
		// 0.
		CurrentHealth = Math.Max(0, CurrentHealth - damage);

		foreach (var l in GetComponentsInChildren<IHealthListener>())
		{
			l.HealthChanged(this);
		}
	}
}
