/*
 * Keeps the camera's vertical view covered with pooled background sprites. Each frame, Update
 * finds the lowest and highest active tiles, stacks new tiles above and below them up to the
 * camera bounds, and releases tiles that no longer overlap the view. Each tile carries a running
 * index, taken modulo the prefab count, so the prefabs repeat in order as the stack grows in
 * either direction. Clear releases every tile, and the next Update starts over with one tile at
 * the camera's height.
 */
using System.Collections.Generic;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class InfiniteBackground : MonoBehaviour
{
    [SerializeField] private Camera cam;
    
    [SerializeField] List<BackgroundPrefab> prefabs;

    private struct SpriteTile
    {
        public BackgroundPrefab prefab;
        public float boundTop;
        public float boundBottom;
        /// <summary>
        /// Running position in the stack: the neighbour above is idx+1 and the one below is idx-1,
        /// and idx modulo the prefab count picks the prefab.
        /// </summary>
        public int idx;
    }

    private List<SpriteTile> activeTiles = new List<SpriteTile>();
    /// <summary>
    /// Reused each frame to collect the tiles to drop, so activeTiles is not changed while it is
    /// being scanned.
    /// </summary>
    private List<SpriteTile> tilesToRemove = new List<SpriteTile>();

    public void Start()
    {
        AddInitialSprite();
    }

    private void AddInitialSprite()
    {
        Vector3 pos = this.transform.position;
        pos.y = cam.transform.position.y;

        // Starting at 10000 keeps the index positive as tiles are added below, so the modulo never
        // gives a negative list index; for example, with 3 prefabs, 10000 picks prefab 1 and the
        // tile below picks prefab 0.
        AddSprite(pos, 10000);
    }

    private SpriteTile AddSprite(Vector3 pos, int idx)
    {
        int spriteIdx = idx % prefabs.Count;
        BackgroundPrefab prefab = prefabs[spriteIdx];
                
        BackgroundPrefab spriteInst = PoolsManager.InstantiatePrefab(prefab, transform);
        spriteInst.transform.position = pos;
        spriteInst.gameObject.SetActive(true);
                
        // The size comes from the sprite and is scaled by this object's scale, so the bounds match
        // the sprite as drawn.
        var spriteSize = (Vector2) spriteInst.size;
        spriteSize.Scale(this.transform.localScale);
        Bounds bounds = new Bounds(spriteInst.transform.position, spriteSize);
                
        var newTile = new SpriteTile
        {
            prefab = spriteInst,
            boundBottom = bounds.min.y,
            boundTop = bounds.max.y,
            idx = idx,
        };
        activeTiles.Add(newTile);
        
        return newTile;
    }

    private bool IsTileVisible(CameraUtils.CamBounds camBounds, SpriteTile tile)
    {
        // A tile counts as visible when any part of it overlaps the camera's vertical range.
        return tile.boundBottom < camBounds.top && tile.boundTop > camBounds.bottom;
    }

    private void Update()
    {
        var camBounds = CameraUtils.GetCamBounds(cam, this.transform.position.z);
        
        if (activeTiles.Count == 0)
        {
            AddInitialSprite();
        }
        // Find the lowest and highest active sprites
        float botMostGlobal = float.MaxValue;
        float topMostGlobal = float.MinValue;
        // Both stay empty when there are no tiles, and AddMissingTiles then does nothing.
        SpriteTile? globalTopTile = default;
        SpriteTile? globalBotTile = default;
        foreach (var bg in activeTiles)
        {
            if (bg.boundBottom < botMostGlobal)
            {
                botMostGlobal = bg.boundBottom;
                globalBotTile = bg;
            }
            if (bg.boundTop > topMostGlobal)
            {
                topMostGlobal = bg.boundTop;
                globalTopTile = bg;
            }
        }
                
        // Fill empty space
        AddMissingTiles(topMostGlobal, camBounds.top, 1f, globalTopTile);
        AddMissingTiles(botMostGlobal, camBounds.bottom, -1f, globalBotTile);
        
        // Destroy hidden sprites
        ClearHiddenTiles(camBounds);
    }
    
    private void AddMissingTiles(float currentBound, float camBound, float direction, SpriteTile? boundTile)
    {
        if (boundTile.HasValue)
        {
            // At most 10 tiles are added per side per frame, which limits the work after a large
            // camera jump.
            for (int j = 10; direction * currentBound < direction * camBound && j > 0; j--)
            {
                Vector3 newPos = boundTile.Value.prefab.transform.position;
                float height = boundTile.Value.boundTop - boundTile.Value.boundBottom;
                // Each new tile is placed one tile height past the edge tile; for example, a tile
                // spanning 0 to 8 puts the next centre 8 units higher.
                newPos.y += (direction * height);
                
                var newTile = AddSprite(newPos, boundTile.Value.idx + (int) direction);
                currentBound = newTile.boundTop;
                boundTile = newTile;
            }
        }
    }
    
    private void ClearHiddenTiles(CameraUtils.CamBounds bounds)
    {
        tilesToRemove.Clear();
        for (int j = 0; j < activeTiles.Count; j++)
        {
            SpriteTile tile = activeTiles[j];
            if (!IsTileVisible(bounds, tile))
            {
                PoolsManager.ReleaseObject(tile.prefab.gameObject);
                tilesToRemove.Add(tile);
            }
        }
                
        foreach (var tile in tilesToRemove)
        {
            activeTiles.Remove(tile);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < activeTiles.Count; i++)
        {
            SpriteTile tile = activeTiles[i];
            PoolsManager.ReleaseObject(tile.prefab.gameObject);
        }

        activeTiles.Clear();
    }

    public void OnDrawGizmos()
    {
        var bounds = CameraUtils.GetCamBounds(cam, this.transform.position.z);
        
        Vector3 topPos = new Vector3(cam.transform.position.x, cam.transform.position.y, this.transform.position.z);
        
        Gizmos.DrawWireCube(topPos, new Vector3(100, bounds.bottom - bounds.top, 1));
    }
}
