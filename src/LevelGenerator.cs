/*
 * Builds a vertical level tile by tile as the player climbs, and removes tiles that have dropped
 * below a given height. Setup seeds a private System.Random and groups every tile of the level
 * definition into one pool per difficulty value, so it must run before UpdateGenerationUpTo. Each
 * update spawns at most one tile when the player is within yForward of the next free height. That
 * tile comes from the difficulty zone whose minHeight is the highest one not above that height:
 * either the zone's forced tile, or a random tile of a difficulty drawn from the zone. A drawn
 * tile leaves its pool until the pool is empty, and the pool is then refilled from every tile of
 * that difficulty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using Random = System.Random;

public class LevelGenerator : MonoBehaviour
{
	/// <summary>
	/// Distance above the player up to which tiles are generated.
	/// </summary>
	[SerializeField] private float yForward;
	
	private Random random;
	private LevelDef def;
	private Transform spawnCont;

	private readonly List<TileZone> tilesToRemove = new List<TileZone>();
	/// <summary>
	/// Bottom height of the next tile to spawn; it grows by each spawned tile's height.
	/// </summary>
	private float nextY;
	/// <summary>
	/// Horizontal centre of the next tile, shifted at random after each spawn.
	/// </summary>
	private float currentX;
	private Dictionary<int, List<TileDefElem>> tilesPoolsByDifficulties;
	private List<TileZone> activeTiles;

	public void Setup(int randomSeed, LevelDef def, Transform spawnCont)
	{
		this.def = def;
		this.spawnCont = spawnCont;
		this.random = new Random(randomSeed);
		this.nextY = 0;
		this.currentX = 0;
		this.activeTiles = new List<TileZone>();

		InitTilesPools(def);
	}

	public void UpdateGenerationUpTo(Vector3 playerPos, Vector3 deathZonePos)
	{
		float genY = playerPos.y + yForward;

		// Only one tile is spawned per call, so when genY jumps by several tile heights the level
		// catches up over several calls.
		if(genY  >= nextY)
		{
			TileDef tile = SpawnTile(new Vector2(currentX, nextY));
			nextY += tile.height;
			// The next tile's x moves by an amount drawn with random.MinMax between -xDeltaMax and
			// xDeltaMax; with xDeltaMax 2 it moves by at most 2 either way.
			currentX += random.MinMax(-def.xDeltaMax, def.xDeltaMax);
		}

		CleanupTiles(deathZonePos.y);
	}

	private TileDef SpawnTile(Vector2 pos)
	{
		DifficultyZone diffZone;
		TileDef drawedTile = DrawTile(pos.y, out diffZone);
		// The tile's pivot is its centre. A tile of height 10 drawn at y 30 is placed at 35 and
		// covers 30 to 40.
		float y = pos.y + drawedTile.height * 0.5f;

		GameObject tileGo = new GameObject("Tile_" + drawedTile.name);
		tileGo.transform.parent = spawnCont;
		tileGo.transform.position = new Vector3(pos.x, y, 0);

		if (drawedTile.allowMirror)
		{
			bool mirror = random.Bool();

			if (mirror)
			{
				// A negative x scale mirrors the tile and all its children; Mover and
				// NegativeScaleParticles read lossyScale to follow the flip.
				tileGo.transform.localScale = new Vector3(-1, 1, 1);
			}
		}

		TileDef tile = PoolsManager.InstantiatePrefab(drawedTile, tileGo.transform);
		tile.gameObject.SetActive(true);

		TileZone tileZone = tileGo.AddComponent<TileZone>();
		tileZone.Setup(diffZone, tile);

		// One border is spawned for each side, passing 1 and then -1.
		BorderSpawner.SpawnBorder(random, tile.width, tile.height, 1, tileGo.transform, def.border);
		BorderSpawner.SpawnBorder(random, tile.width, tile.height, -1, tileGo.transform, def.border);

		activeTiles.Add(tileZone);

		return tile;
	}

	private void CleanupTiles(float minY)
	{
		this.tilesToRemove.Clear();

		for(int i=0; i<this.activeTiles.Count; i++)
		{
			TileZone tile = this.activeTiles[i];
			// This is the tile's top edge. A tile is released only once its top edge is below
			// minY, so it stays while any part of it is above.
			float y = tile.transform.position.y + tile.tile.height * 0.5f;

			if(y < minY)
			{
				PoolsManager.ReleaseAllPooledChildren(tile.transform);
				PoolsManager.ReleaseObject(tile.gameObject);
				this.tilesToRemove.Add(tile);
			}
		}

		// Removal runs after the index loop so that activeTiles is not changed while it is being
		// walked.
		foreach(TileZone tile in this.tilesToRemove)
		{
			this.activeTiles.Remove(tile);
		}
	}

	private TileDef DrawTile(float height, out DifficultyZone diffZone)
	{
		diffZone = GetCurrentDifficultyZone(def, height);

		if (diffZone.forcedTile != null)
		{
			return diffZone.forcedTile;
		}
		else
		{
			int drawedDiff = DrawDifficultyFromZone(diffZone, random);

			return DrawTileForDifficulty(drawedDiff, random);
		}
	}

	private TileDef DrawTileForDifficulty(int difficulty, Random random)
	{
		// The difficulty must be a key built from def.allTiles in InitTilesPools; the dictionary
		// indexer throws KeyNotFoundException for any other value.
		List<TileDefElem> pool = tilesPoolsByDifficulties[difficulty];
		TileDef tile = RandomPoolUtils.DrawElementFromPool(random, pool);

		// Every entry holding the drawn tile is removed, so a tile does not come back until all
		// tiles of its difficulty have been drawn and the pool refilled.
		pool.RemoveAll((TileDefElem elem) => elem.element == tile);
		if (pool.Count == 0)
		{
			RefillDiffPool(def, pool, difficulty);
		}

		return tile;
	}

	private static DifficultyZone GetCurrentDifficultyZone(LevelDef def, float height)
	{
		float maxMinHeight = Single.MinValue;
		DifficultyZone currZone = null;

		foreach (var zone in def.difficultyZones)
		{
			// Keeps the zone with the largest minHeight not above height. On equal minHeight the
			// zone listed first wins, and if no zone qualifies currZone stays null.
			if(zone.minHeight <= height && zone.minHeight > maxMinHeight)
			{
				maxMinHeight = zone.minHeight;
				currZone = zone;
			}
		}

		return currZone;
	}


	private static int DrawDifficultyFromZone(DifficultyZone zone, Random random)
	{
		int elem = RandomPoolUtils.DrawElementFromPool(random, zone.difficultiesPool);

		return elem;
	}

	private void InitTilesPools(LevelDef def)
	{
		this.tilesPoolsByDifficulties = new Dictionary<int, List<TileDefElem>>();

		foreach (TileDef tile in def.allTiles)
		{
			int tileDifficulty = tile.difficulty;
			List<TileDefElem> diffPool = null;
			this.tilesPoolsByDifficulties.TryGetValue(tileDifficulty, out diffPool);

			if(diffPool == null)
			{
				diffPool = new List<TileDefElem>();
				this.tilesPoolsByDifficulties.Add(tileDifficulty, diffPool);
			}

			AddTileToDiffPool(tile, diffPool);
		}
	}

	private static void AddTileToDiffPool(TileDef tile, List<TileDefElem> diffPool)
	{
		TileDefElem tileElem = new TileDefElem();
		tileElem.element = tile;
		// Each tile gets weight 1, so the tiles left in a pool are equally likely.
		tileElem.weight = 1;
		diffPool.Add(tileElem);
	}

	private static void RefillDiffPool(LevelDef def, List<TileDefElem> diffPool, int difficulty)
	{
		foreach (TileDef tileDef in def.allTiles)
		{
			if (difficulty == tileDef.difficulty)
			{
				AddTileToDiffPool(tileDef, diffPool);
			}
		}
	}
}
