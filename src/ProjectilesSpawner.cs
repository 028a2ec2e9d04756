/*
 * Fires a pooled projectile from this object's position every spawnFrequency seconds while its
 * Health reports alive. The direction is aimed at the game's character when targetPlayer is set;
 * otherwise it is redrawn at random for each shot when changeDirection is set; otherwise the
 * random direction drawn at Start is kept.
 */
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class ProjectilesSpawner : MonoBehaviour
{
	[SerializeField] public Projectile projectilePrefab;
	[SerializeField] public float projectileSpeed;
	[SerializeField] public bool targetPlayer;
	[SerializeField] public bool changeDirection;
	[SerializeField] public float spawnFrequency;

	private CoreGameController coreGame;
	private float lastSpawnTime;
	private Vector3 direction;
	private Health health;

	public void Start()
	{
		coreGame = FindObjectOfType<CoreGameController>();
		health = GetComponent<Health>();

		RandomizeDirection();
	}

	private void RandomizeDirection()
	{
		// Random here is UnityEngine.Random. Both components are drawn in [-1, 1] and the result
		// is normalised to unit length.
		direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
		direction.Normalize();
	}

	private void Spawn()
	{
		if(targetPlayer)
		{
			direction = coreGame.Character.transform.position - transform.position;
			direction.Normalize();
		}
		else if(changeDirection)
		{
			RandomizeDirection();
		}

		Projectile proj = PoolsManager.InstantiatePrefab(projectilePrefab, transform.parent);
		proj.transform.position = transform.position;
		// The unit direction times projectileSpeed gives the velocity per second that
		// Projectile.Update applies.
		proj.moveSpeed = direction * projectileSpeed;
		proj.gameObject.SetActive(true);

		lastSpawnTime = Time.time;
	}

	// Update is called once per frame
	void Update()
	{
		// Without a Health component nothing is ever fired.
		if (health == null || !health.Alive)
			return;

		float delta = Time.time - lastSpawnTime;

		// lastSpawnTime starts at 0, so the first shot comes on the first Update where Time.time
		// is at least spawnFrequency.
		if(delta >= spawnFrequency)
		{
			Spawn();
		}
	}
}
