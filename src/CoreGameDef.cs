/*
 * Asset holding the scoring values (distance multiplier, grab scores, combo limits) and how long a
 * grab target stays perfect.
 */
using OHM.UnityToolkit;
using UnityEngine;


[CreateAssetMenu(fileName = "new_core_def", menuName = "PickyBird/New Core Game Def")]
public class CoreGameDef : ScriptableObject
{
	[Header("Scoring")]
	public float distanceScoreMultiplier;
	public int simpleGrabScore;
	public int perfectGrabScore;

	public int maxCombo;
	public int fireCombo;
	
	public float perfectDuration;
}
