/*
 * Level generation data: the allowed horizontal offset, the tile set, the border settings and the
 * difficulty zones.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OHM.UnityToolkit;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDef", menuName = "PickyBird/New Level Def")]
public class LevelDef : ScriptableObject
{
	public float xDeltaMax;

	[Header("Tiles")]
	public Transform borderPrefab;
	public List<TileDef> allTiles;
	public List<DifficultyZone> difficultyZones;

	public BorderDef border;
}

[System.Serializable]
public class TileDefElem : RandomPoolElement<TileDef>
{
	
}

[System.Serializable]
public class DifficultyPoolElement : RandomPoolElement<int>
{
	
}

/// <summary>
/// Each zone sets the dead zone climb speed and the time scale applied once the Character grabs a
/// tile belonging to that zone.
/// </summary>
[System.Serializable]
public class DifficultyZone
{
	public string description;
	public int minHeight;
	public float deadZoneSpeed;
	public float gameSpeed = 1.0f;

	[SerializeField] public List<DifficultyPoolElement> difficultiesPool;
	public TileDef forcedTile;
}
