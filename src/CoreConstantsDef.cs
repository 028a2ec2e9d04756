/*
 * Asset holding the default mover speed and a 0-to-1 ease-in-out curve.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CoreConstantsDef", menuName = "PickyBird/New Core Constants Def")]
public class CoreConstantsDef : ScriptableObject
{
    public float defaultMoversSpeed = 1;
    public AnimationCurve defaultMoverCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
}
