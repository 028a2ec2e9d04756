/*
 * Keeps a side wall level with the character and places it at the edge of the character's last
 * tile.
 */
using OHM.UnityToolkit;
using UnityEngine;
using UnityEngine.Events;

public class Border : MonoBehaviour {
    [SerializeField] public float xRatio;

    private CoreGameController coreGame;
    
    public void Awake() {
        coreGame = GetComponentInParent<CoreGameController>();
    }
    
    public void Update() {
        if (coreGame.Character != null) {
            var pos = transform.position;
            pos.y = coreGame.Character.transform.position.y;
            if (coreGame.Character.TileHandler != null && coreGame.Character.TileHandler.LastTile != null) {
                // Half the tile width times xRatio: a tile 10 wide with xRatio -1 puts the wall at
                // x = -5. With no last tile, x is left as it was.
                pos.x = coreGame.Character.TileHandler.LastTile.tile.width * 0.5f * xRatio;
            }
            transform.position = pos;
        }
    }
}
