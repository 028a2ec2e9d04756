/*
 * Remembers the last TileZone whose trigger this object's hierarchy entered.
 */
using UnityEngine;

public class TileHandler : MonoBehaviour
{
	public TileZone LastTile
	{
		get;
		private set;
	}

	public void EnterTile(TileZone tile)
	{
		this.LastTile = tile;
	}
}
