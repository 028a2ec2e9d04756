/*
 * Exercises the game's rules through a shared GameTest scene: weighted pool draws, tile generation
 * by height, combo scoring, grab timing, object pooling, projectiles, movers, restarts, input
 * gestures and the camera. Some tests call library types directly with fixed inputs. Others drive
 * the running game with Do commands such as click, drag, tap and wait, then read positions and
 * states. ForceTile, Climb, Find and Scene.Set come from GameTest and prepare or step that scene.
 * Pooled instances and the Character outlive a Restart, so several tests check what a new run
 * inherits.
 */
using System.Collections.Generic;
using System.Linq;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void WeightedDrawFollowsTheWeightsAndSkipsZeroWeights()
	{
		List<DifficultyPoolElement> pool = new List<DifficultyPoolElement>
		{
			new DifficultyPoolElement { element = 1, weight = 1 },
			new DifficultyPoolElement { element = 2, weight = 3 },
			new DifficultyPoolElement { element = 3, weight = 0 },
		};
		// A fixed seed makes the 4000 draws repeat exactly, so the ratio band cannot fail at
		// random.
		System.Random random = new System.Random(7);

		int[] draws = Enumerable.Range(0, 4000).Select(i => RandomPoolUtils.DrawElementFromPool(random, pool)).ToArray();

		Assert.DoesNotContain(3, draws);
		// Weights 3 to 1 should give about three draws of element 2 per draw of element 1, and the
		// band allows 2.6 to 3.4.
		Assert.InRange(draws.Count(d => d == 2) / (float)draws.Count(d => d == 1), 2.6f, 3.4f);
	}

	[Fact]
	public void GeneratorPicksZonesByHeightAndDrawsEachTileOnceBeforeRepeats()
	{
		// Tiles are generated at heights 0, 10, … 80, so a third zone starting at 70 takes only
		// the last two tiles, as the expected sequence shows.
		scene.LevelDef.difficultyZones[2].minHeight = 70;
		GameObject level = new GameObject("Level");
		level.transform.parent = scene.CoreGame.transform;
		LevelGenerator generator = level.AddComponent<LevelGenerator>();
		generator.Setup(3, scene.LevelDef, level.transform);

		for (int i = 0; i < 9; i++)
		{
			// The second point lies far below every tile, and all nine tiles still exist at the
			// check that follows.
			generator.UpdateGenerationUpTo(new Vector3(0, 10 * i), new Vector3(0, -100));
		}
		TileZone[] tiles = level.transform.GetComponentsInChildren<TileZone>();

		Assert.Equal(new[] { "Start", "Easy", "Easy", "Easy", "Easy", "Easy", "Easy", "Hard", "Hard" }, tiles.Select(t => t.difficultyZone.description));
		Assert.Equal("StartTile(Clone)", tiles[0].tile.name);
		string[] easy = { "BounceTile(Clone)", "BreakableTile(Clone)", "MovingTile(Clone)" };
		// The Easy zone has three tiles, so each of the first two groups of three must be a full
		// permutation, proving no tile repeats before all have been drawn.
		Assert.Equal(easy, tiles.Skip(1).Take(3).Select(t => t.tile.name).OrderBy(n => n));
		Assert.Equal(easy, tiles.Skip(4).Take(3).Select(t => t.tile.name).OrderBy(n => n));
		Assert.All(tiles.Where(t => !t.tile.allowMirror), t => Assert.Equal(1f, t.transform.localScale.x));
		for (int i = 1; i < tiles.Length; i++)
		{
			// Consecutive tiles stack exactly 10 apart and shift sideways by at most 0.3.
			Assert.InRange(tiles[i].transform.position.x - tiles[i - 1].transform.position.x, -0.3f, 0.3f);
			Assert.Equal(10f, tiles[i].transform.position.y - tiles[i - 1].transform.position.y);
		}
		Transform[] rocks = tiles[1].GetComponentsInChildren<Transform>().Where(t => t.name == "Rock(Clone)").ToArray();
		Assert.Equal(4, rocks.Length);
		Assert.All(rocks, r => Assert.InRange(Mathf.Abs(r.position.x - tiles[1].transform.position.x), 4.7f, 5.3f));

		// Raising the second point to 25 is expected to remove exactly two of the nine tiles.
		generator.UpdateGenerationUpTo(Vector3.zero, new Vector3(0, 25));
		// Destroy and release take effect at frame end, so a frame must pass before the count.
		StandIn.Frame(0);

		Assert.Equal(7, level.transform.GetComponentsInChildren<TileZone>().Length);
	}

	[Fact]
	public void ComboIsCappedFireNeedsFireComboAndASimpleGrabBreaksIt()
	{
		Scorer scorer = Character.scorer;
		scorer.Reset(scene.CoreGame.def);
		// Before Go, a perfect grab must add nothing.
		scorer.ScorePerfectGrab(scorer.transform);
		Assert.Equal(0, scorer.Score);
		scorer.Go();

		scorer.ScorePerfectGrab(scorer.transform);
		Assert.False(scorer.OnFire);
		scorer.ScorePerfectGrab(scorer.transform);
		Assert.True(scorer.OnFire);
		scorer.ScorePerfectGrab(scorer.transform);
		scorer.ScorePerfectGrab(scorer.transform);
		// Scores run 20, 40, 60, then stay at 60, so the combo tops out at its third step; fire
		// starts on the second perfect grab after Go.
		Assert.Equal(20 + 40 + 60 + 60, scorer.Score);

		scorer.ScoreSimpleGrab(scorer.transform);
		Assert.False(scorer.OnFire);
		scorer.ScorePerfectGrab(scorer.transform);
		// A simple grab adds 10 and resets both fire and the combo, so the next perfect grab
		// scores 20 again, for 210 in all.
		Assert.Equal(180 + 10 + 20, scorer.Score);
	}

	[Fact]
	public void AGrabBeforeTheTimerStartsIsPerfect()
	{
		GrabTimer timer = Find<GrabTimer>("Hold");
		Do("wait 0.5");

		// Half a second passes before the timer is started, and the perfect window still reads
		// full.
		Assert.Equal(1f, timer.GetPerfectTimer());
		Assert.True(timer.IsPerfect);
		timer.End();
		Assert.True(timer.EndedPerfect);
	}

	[Fact]
	public void PoolReusesReleasedInstancesAndReleasesNestedOnes()
	{
		GameObject parent = new GameObject("Parent");
		TileDef tilePrefab = scene.LevelDef.allTiles[0];
		Projectile projectilePrefab = scene.LevelDef.allTiles.Last().GetComponentsInChildren<ProjectilesSpawner>(true)[0].projectilePrefab;
		TileDef tile = PoolsManager.InstantiatePrefab(tilePrefab, parent.transform);
		Projectile projectile = PoolsManager.InstantiatePrefab(projectilePrefab, tile.transform);
		GameObject plain = new GameObject("Plain");
		plain.transform.parent = parent.transform;

		PoolsManager.ReleaseAllPooledChildren(parent.transform);
		PoolsManager.ReleaseObject(plain);
		// This projectile was already released with the tile's children, so it is released twice
		// here.
		PoolsManager.ReleaseObject(projectile.gameObject);
		StandIn.Frame(0);

		Assert.Equal(0, parent.transform.childCount);
		Assert.NotEqual(tile.transform, projectile.transform.parent);
		// Unity objects compare equal to null once destroyed, showing that a plain object without
		// a pool is destroyed rather than pooled.
		Assert.True(plain == null);
		Assert.Same(projectile, PoolsManager.InstantiatePrefab(projectilePrefab, parent.transform));
		// The second request builds a new projectile, so the double release above put the instance
		// into the pool only once.
		Assert.NotSame(projectile, PoolsManager.InstantiatePrefab(projectilePrefab, parent.transform));
		Assert.Same(tile, PoolsManager.InstantiatePrefab(tilePrefab, parent.transform));
		UnityEngine.Object.Destroy(parent);
	}

	[Fact]
	public void AGrabbedAndThrownProjectileDisarmsAnotherAndABrokenSpawnerStops()
	{
		ForceTile("HazardsTile");
		Do("click Play");
		ProjectilesSpawner spawner = Find<ProjectilesSpawner>();
		Projectile thrown = Spawn(spawner);
		Projectile target = Spawn(spawner);

		thrown.OnGrab(Vector3.zero);
		thrown.OnReleaseGrab(Vector3.down);
		Do("wait 0.1");

		// A throw downward ends up moving upward at unit speed after 0.1 s.
		Assert.Equal(Vector3.up, thrown.moveSpeed);
		Assert.False(thrown.obs.gameObject.activeSelf);
		// Both copies start at the same spot, so the thrown one hits the target, and both lose
		// their deadly part.
		Assert.False(target.obs.gameObject.activeSelf);

		spawner.GetComponent<Health>().TakeDamage(1);
		int count = spawner.transform.parent.GetComponentsInChildren<Projectile>().Length;
		Do("wait 4");
		// A broken spawner adds no projectiles over four seconds.
		Assert.Equal(count, spawner.transform.parent.GetComponentsInChildren<Projectile>().Length);
	}

	private static Projectile Spawn(ProjectilesSpawner spawner)
	{
		Projectile projectile = PoolsManager.InstantiatePrefab(spawner.projectilePrefab, spawner.transform.parent);
		// Every spawned copy lands at x 30, so copies made in one test overlap.
		projectile.transform.position = new Vector3(30, 0, 0);
		projectile.gameObject.SetActive(true);
		return projectile;
	}

	/// <summary>
	/// A mover runs from its start point once reset, so one second of its way spans half of its leg
	/// at least.
	/// </summary>
	[Fact]
	public void AMirroredTileFlipsItsMoversAndTurnsItsParticles()
	{
		GameObject mirror = new GameObject("Mirror");
		mirror.transform.parent = scene.CoreGame.transform;
		mirror.transform.localScale = new Vector3(-1, 1, 1);
		TileDef tile = PoolsManager.InstantiatePrefab(scene.LevelDef.allTiles.First(t => t.name == "MovingTile"), mirror.transform);
		tile.gameObject.SetActive(true);
		Mover mover = tile.GetComponentInChildren<Mover>();
		float start = mover.transform.position.x;

		float[] offsets = Enumerable.Range(0, 60).Select(i =>
		{
			StandIn.Frame(Program.FrameTime);
			return mover.transform.position.x - start;
		}).ToArray();

		// Offsets stay within 0 to 1, allowing 0.001 rounding, so the flipped mover still runs
		// from its start toward positive x.
		Assert.All(offsets, offset => Assert.InRange(offset, -0.001f, 1.001f));
		Assert.True(offsets.Max() - offsets.Min() > 0.4f);
		// A negative x scale on the parent gives the particles a half turn about z.
		Assert.Equal(Quaternion.Euler(0, 0, 180), tile.GetComponentInChildren<NegativeScaleParticles>().transform.localRotation);
	}

	/// <summary>
	/// The lowest tile of the level after a Restart is the one that the last run climbed first.
	/// </summary>
	[Fact]
	public void AnAutoRebounceHoldBouncesOntoTheHoldAboveInEveryRun()
	{
		ForceTile("BounceTile");
		Do("click Play");
		Climb(3);
		Assert.Equal(27.5f, Character.transform.position.y);

		Do("click Restart");
		Do("wait 0.5");
		Climb(2);

		// After the Restart, two climbs reach 17.5 where the first run reached 27.5 with three.
		Assert.Equal(17.5f, Character.transform.position.y);
	}

	[Fact]
	public void ACaughtProjectileIsThrownAndComesBackDeadlyAfterItsDelay()
	{
		ForceTile("HazardsTile");
		Do("click Play");
		Do("wait 0.5");
		Do("drag 540 900 540 500");
		Projectile caught = Spawn(Find<ProjectilesSpawner>());
		caught.transform.position = Character.transform.position + new Vector3(0, 1, 0);
		Do("wait 0.3");
		// Set 1 unit above the Character, the projectile sits exactly at its position 0.3 s later,
		// so it has been caught.
		Assert.Equal(caught.transform.position, Character.transform.position);

		Do("drag 540 900 540 500");
		// The drag throws the caught projectile, and it cannot be grabbed again right away.
		Assert.False(caught.GetComponent<GrabObject>().CanGrab());
		Do("wait 0.6");
		Assert.False(caught.gameObject.activeInHierarchy);
		Do("wait 3");

		Assert.True(caught.gameObject.activeInHierarchy);
		// After its delay the projectile is active again with its deadly part on.
		Assert.True(caught.obs.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ABrokenHoldComesBackWholeAfterARestart()
	{
		GrabObject hold = GrabBreakableHold();
		Assert.False(hold.GetComponent<Health>().Alive);

		Do("click Restart");

		Assert.True(hold.gameObject.activeInHierarchy);
		Assert.True(hold.GetComponent<Health>().Alive);
		// The renderer's shared material is named "Alive" again after the Restart.
		Assert.Equal("Alive", hold.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
	}

	/// <summary>
	/// Spawned in the first tile above the start, before its spawner fires, the thrown projectile
	/// goes back to the pool last on a Restart, so the new run's first shot is that instance.
	/// </summary>
	[Fact]
	public void AThrownProjectileComesBackDeadlyAfterARestart()
	{
		ForceTile("HazardsTile");
		StandIn.Frame(Program.FrameTime);
		Projectile thrown = Spawn(Find<ProjectilesSpawner>());
		thrown.OnGrab(Vector3.zero);
		thrown.OnReleaseGrab(Vector3.down);
		Do("click Play");

		Do("click Restart");
		Do("wait 3.1");
		Assert.True(thrown.gameObject.activeInHierarchy);
		Projectile other = Spawn(Find<ProjectilesSpawner>());
		thrown.transform.position = other.transform.position;
		Do("wait 0.1");

		// Here the thrown copy does not disarm the other one as it did before the Restart.
		Assert.True(other.obs.gameObject.activeSelf);
		thrown.transform.position = Character.transform.position;
		Do("wait 0.1");
		// Moved onto the Character, the thrown projectile kills it.
		Assert.False(Character.Alive);
	}

	[Fact]
	public void WithoutAutoGrabATapGrabsTheHoldInReach()
	{
		Do("wait 0.5");
		Scene.Set(Character, "autoGrab", false);
		Do("click Play");

		Do("drag 540 900 540 500");
		Do("wait 0.4");
		Do("tap 540 900");
		Do("wait 1");

		// The tap grabs the hold in reach, leaving the Character at 7.5, the next hold above the
		// 2.5 start.
		Assert.Equal(7.5f, Character.transform.position.y);
	}

	[Fact]
	public void AShallowDragDoesNotJump()
	{
		Do("click Play");
		Do("wait 0.5");

		Do("drag 540 900 140 760");
		Do("wait 0.5");

		// The shallow drag leaves the Character at its starting height of 2.5.
		Assert.Equal(2.5f, Character.transform.position.y);
	}

	[Fact]
	public void ALowerScoreKeepsTheSavedBestAndHidesTheBestMark()
	{
		LaunchWithBest(500);

		Do("click Play");
		Do("drag 540 900 140 490");
		Do("wait 2");

		Assert.False(Character.Alive);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.name == "Best");
		// The saved best stays 500 after a run that ends by dying.
		Assert.Equal(500, scene.App.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT));
	}

	[Fact]
	public void AGameOverAreaThatFollowsRisesWithThePlayerOnly()
	{
		GameOverArea area = Find<GameOverArea>();
		Scene.Set(area, "behaviour", GameOverArea.BehaviourType.FOLLOW_PLAYER);
		ForceTile("MovingTile");
		Do("click Play");
		Climb(2);

		// The area trails 8 units below the Character's 12.5, checked to one decimal place.
		Assert.Equal(12.5f - 8, area.transform.position.y, 1);
	}

	[Fact]
	public void ADeadObstacleIsHarmlessAndAnInvincibleOneTakesNoDamage()
	{
		GameObject holder = new GameObject("Holder");
		Health health = Scene.Set(holder.AddComponent<Health>(), "initialHealth", 1);
		GameObject spikes = new GameObject("Spikes");
		spikes.transform.parent = holder.transform;
		DeadlyObstacle obstacle = spikes.AddComponent<DeadlyObstacle>();
		Do("wait 0.1");

		Assert.True(obstacle.IsDeadly());
		Scene.Set(health, "invincible", true);
		health.TakeDamage(1);
		// While invincible the holder takes no damage, so the obstacle stays deadly.
		Assert.True(obstacle.IsDeadly());
		Scene.Set(health, "invincible", false);
		health.TakeDamage(1);
		// One damage empties an initial health of 1, and a dead holder makes the obstacle
		// harmless.
		Assert.False(obstacle.IsDeadly());
		UnityEngine.Object.Destroy(holder);
	}

	[Fact]
	public void TheCameraCanFitTheTileWidthAndNeverGoesDown()
	{
		Camera cam = Camera.main;
		Scene.Set(cam.GetComponent<CamFollowCharacter>(), "matchGameWidth", true);
		Do("click Play");
		Climb(1);
		float y = cam.transform.position.y;

		// With width matching on, the frustum at z 0 is 10 wide, rounded to whole units.
		Assert.Equal(10f, CameraUtils.GetFrustumWidthAtZ(cam, 0), 0);
		Do("drag 540 900 140 490");
		Do("wait 2");
		Assert.False(Character.Alive);
		// The camera never drops below its height after the first climb, even after the Character
		// falls and dies.
		Assert.True(cam.transform.position.y >= y);
	}
}
