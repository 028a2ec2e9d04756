/*
 * Data asset holding the level's border settings: a pool of Transform prefabs to pick from,
 * placement offsets and density, and whether the border kills, with a width.
 */
using System;
using System.Collections.Generic;
using OHM.UnityToolkit;
using UnityEngine;


[CreateAssetMenu(fileName = "BorderDef", menuName = "PickyBird/New Border Def")]
public class BorderDef : ScriptableObject
{
    public List<BorderPrefabElem> prefabPool;
    
    public float z;
    
    public float deltaX;
    public float deltaZ;
    
    public float objPerYUnit;

    [Space]
    public bool borderIsDeathZone;

    public float deathZoneWidth;
}

/// <summary>
/// Serializable so that pool entries can be edited inside the BorderDef asset in the inspector.
/// </summary>
[System.Serializable]
public class BorderPrefabElem : RandomPoolElement<Transform>
{

}
