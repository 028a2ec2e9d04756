/*
 * Builds the scenery for one side of a tile. It places pooled props in evenly spaced rows down the
 * side and, when the border is deadly, adds a trigger box just outside the edge.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class BorderSpawner {
    public static void SpawnBorder(System.Random random, float width, float height, float xDirection, Transform parent, BorderDef border) {
        SpawnVisuals(random, width, height, xDirection, parent, border);
        
        if (border.borderIsDeathZone) {
            SpawnGameOverZone(width, height, xDirection, parent, border);
        }
    }

    private static void SpawnGameOverZone(float width, float height, float xDirection, Transform parent, BorderDef border) {
        // The offset is half the tile plus half the zone, so the zone's inner face sits on the
        // tile edge: width 10, zone 2 and direction 1 give x = 6, a box spanning 5 to 7.
        var x = width * 0.5f * xDirection + border.deathZoneWidth * 0.5f * xDirection;

        GameObject go = new GameObject("DeathZone");
        go.transform.parent = parent;
        var box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(parent.transform.position.x + x, parent.transform.position.y, 0);
        box.size = new Vector3(border.deathZoneWidth, height, 10);
        box.isTrigger = true;
        go.AddComponent<DeadlyObstacle>();
    }

    private static void SpawnVisuals(System.Random random, float width, float height, float xDirection, Transform parent, BorderDef border) {
        // Zero density spawns nothing and also avoids dividing by a zero count below.
        if (border.objPerYUnit == 0) return;
        
        var x = width * 0.5f * xDirection;
        // The count is truncated, so a density of 0.5 on a height of 10 gives 5 props spaced 2
        // apart. They start half a step above the bottom, at y = -4, -2, 0, 2 and 4.
        var count = (int)(border.objPerYUnit * height);
        var deltaY = height / count;
        var pos = Vector3.zero;
        pos.y -= height * 0.5f;
        pos.y += deltaY * 0.5f;

        for (int i = 0; i < count; i++) {
            // Each prop gets its own z and x jitter within plus or minus deltaZ and deltaX.
            pos.z = border.z + random.MinMax(-border.deltaZ, border.deltaZ);
            pos.x = x + random.MinMax(-border.deltaX, border.deltaX);
            SpawnPrefab(random, pos, border, parent);
            pos.y += deltaY;
        }
    }

    private static void SpawnPrefab(System.Random random, Vector3 pos, BorderDef border, Transform parent) {
        var prefab = random.DrawElementFromPool(border.prefabPool);
        var instance = PoolsManager.InstantiatePrefab(prefab, parent, pos);
        // The instance is given the prefab's own local rotation and is switched on only after it
        // is placed.
        instance.localRotation = prefab.localRotation;
        instance.gameObject.SetActive(true);
    }
}
