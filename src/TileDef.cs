/*
 * Holds the data that level generation reads from a tile prefab: the difficulty used as a pool
 * key, the width and height of its centred area, and whether it may be mirrored. The RespawnAll
 * context menu reruns every child PrefabSpawner, and a wire box draws the tile's bounds.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class TileDef : MonoBehaviour
{
	[SerializeField] public int difficulty;
	[SerializeField] public float width;
	[SerializeField] public float height;
	[SerializeField] public bool allowMirror = true;

	[ContextMenu("RespawnAll")]
	private void RespawnAll()
	{
		foreach (PrefabSpawner spawn in GetComponentsInChildren<PrefabSpawner>())
		{
			spawn.Spawn();
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(transform.position, new Vector3(width, height, 1));	
	}
}
