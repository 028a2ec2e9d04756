using System;
using OHM.UnityToolkit;
using UnityEngine;

public class Health : MonoBehaviour, PooledObjectListener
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
		OnReset();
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

	public void OnRelease()
	{
	}

	/// <summary>
	/// A pooled object comes back at full health, because Start runs only once per instance.
	/// </summary>
	public void OnReset()
	{
		CurrentHealth = initialHealth;
	}
}
