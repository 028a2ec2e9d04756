/*
 * Moves the game over area upward during play, either climbing at the current zone's dead zone
 * speed or trailing the Character at a fixed offset. Init must run before Update, because both
 * modes read the Character it stores.
 */
using UnityEngine;

public class GameOverArea : MonoBehaviour
{
    [System.Serializable]
    public enum BehaviourType
    {
        CONSTANT_MOVE, FOLLOW_PLAYER
    }
    
    [SerializeField] private float yStart;
    [SerializeField] private BehaviourType behaviour;
    [SerializeField] private float followYDelta;
    
    private Character charac;
    private LevelDef levelDef;

    public void Init(Character charac, LevelDef levelDef)
    {
        this.charac = charac;
        this.levelDef = levelDef;
        
        Vector3 newPos = new Vector3(charac.transform.position.x, yStart, 0);
        transform.position = newPos;
    }

    public void Update()
    {
        if (behaviour == BehaviourType.CONSTANT_MOVE)
        {
            Move();
        }
        else if (behaviour == BehaviourType.FOLLOW_PLAYER)
        {
            Follow();
        }
    }

    private void Follow()
    {
        if (charac.Alive)
        {
            Vector3 newPos = transform.position;

            float newY = charac.transform.position.y + followYDelta;
            // The area only ever rises: if the Character drops, the area holds its height instead
            // of following it down.
            if (newY > newPos.y)
            {
                newPos.y = newY;
            }
            
            transform.position = newPos;
        }
    }

    private void Move()
    {
        // The area stays still until the Character has grabbed a tile, because the speed comes
        // from that tile's difficulty zone.
        if (charac.Alive && charac.TileHandler != null && charac.TileHandler.LastTile != null)
        {
            float deadZoneSpeed = charac.TileHandler.LastTile.difficultyZone.deadZoneSpeed;
            transform.position += new Vector3(0, deadZoneSpeed * Time.deltaTime, 0);
        }
    }
}
