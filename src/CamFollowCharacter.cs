/*
 * Moves the camera rig toward the character at limited speed. It stays above yMin, applies an
 * offset and a per-axis scale, and keeps the view inside the current tile's width, either by
 * moving the camera in z or by clamping x. Nothing moves until the character has a last tile.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class CamFollowCharacter : MonoBehaviour {
    [SerializeField]
    private Character charac;

    [SerializeField] 
    private float yMin;

    [SerializeField] 
    private Vector3 mul;

    [SerializeField]
    private Vector3 delta;
    
    [SerializeField] 
    private float maxDist;
    [SerializeField] 
    private float maxSpeed;
    [SerializeField] 
    private bool matchGameWidth;
    [SerializeField] 
    private bool alwaysUp;
    [SerializeField] 
    public Camera cam;

    private float gamePlaneWidth;

    void Start() {
    }

    public void Reset(Character charac) {
        this.charac = charac;

        // Snaps straight to the target, with no speed limit, so a new run starts framed.
        var pos = charac.transform.position;
        pos.y = Mathf.Max(yMin, pos.y);
        pos += delta;
        pos.Scale(mul);
        transform.position = pos;
    }

    void Update() {
        if (charac.TileHandler != null && charac.TileHandler.LastTile != null) {
            var pos = charac.transform.position;
            pos.y = Mathf.Max(yMin, pos.y);
            if (matchGameWidth) {
                var camPos = cam.transform.position;
                // Pulls the camera back along z until the view at z = 0 is exactly as wide as the
                // tile, so x can stay centred.
                camPos.z = CameraUtils.GetCamZForFrustumWidthAtZ(cam, 0, charac.TileHandler.LastTile.tile.width);
                cam.transform.position = camPos;
                pos.x = 0;
            } else {
                gamePlaneWidth = CameraUtils.GetFrustumWidthAtZ(cam, 0);
                if (charac.TileHandler.LastTile.tile.width < gamePlaneWidth) {
                    pos.x = 0;
                } else {
                    // Clamps x so the view's edges stay on the tile: a tile 20 wide and a view 12
                    // wide allow x from -4 to 4.
                    var min = -charac.TileHandler.LastTile.tile.width * 0.5f + gamePlaneWidth * 0.5f;
                    var max = charac.TileHandler.LastTile.tile.width * 0.5f - gamePlaneWidth * 0.5f;
                    pos.x = Mathf.Clamp(pos.x, min, max);
                }
            }
            // The field is named through this because a local of the same name is declared below.
            pos += this.delta;
            pos.Scale(mul);
            
            if (alwaysUp) {
                // The camera may rise but never drop back down.
                if (pos.y < transform.position.y) {
                    pos.y = transform.position.y;
                }
            }

            var maxMove = maxSpeed * Time.deltaTime;
            var delta = pos - transform.position;
            
            // Within maxDist the step is capped at maxSpeed per second. Beyond it the cap grows
            // with distance: maxDist 5 and a gap of 10 double it.
            if (delta.magnitude < maxDist) {
                delta = Vector3.ClampMagnitude(delta, maxMove);
            } else {
                maxMove *= delta.magnitude / maxDist;
                delta = Vector3.ClampMagnitude(delta, maxMove);
            }
            
            transform.position += delta;
        }
    }
}
