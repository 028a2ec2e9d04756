/*
 * Marks a spawned tile's area with a trigger box sized to the tile. When a collider enters, it
 * tells any TileHandler in that collider's parents which tile it entered; the tile carries its
 * difficulty zone.
 */
using UnityEngine;

public class TileZone : MonoBehaviour
{
	public TileDef tile;
	public DifficultyZone difficultyZone;

	public void Setup(DifficultyZone diffZone, TileDef tile)
	{
		this.difficultyZone = diffZone;
		this.tile = tile;

		BoxCollider col = this.gameObject.AddComponent<BoxCollider>();
		col.center = Vector3.zero;
		// Depth 10 along z leaves room around the tile plane for colliders to overlap.
		col.size = new Vector3(tile.width, tile.height, 10);
		col.isTrigger = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		TileHandler tileHandler = other.GetComponentInParent<TileHandler>();

		if(tileHandler != null)
		{
			tileHandler.EnterTile(this);
		}
	}
}
