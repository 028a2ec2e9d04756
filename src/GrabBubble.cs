/*
 * Squash-and-stretch animation for a grab target's visual. OnGrab and OnReleaseGrab turn the
 * visual toward the grab point or the release direction and pick a curve pair. Update then plays
 * those curves over animTime, counted from the moment they were picked. OnReset restores the idle
 * scale and orientation for pooled reuse.
 */
using DG.Tweening;
using OHM.UnityToolkit;
using UnityEngine;

public class GrabBubble : MonoBehaviour, IGrabListener, PooledObjectListener
{
    [SerializeField] private Transform visual;

    [SerializeField] public float animTime;

    [SerializeField] private AnimationCurve grabScaleXCurve;
    [SerializeField] private AnimationCurve grabScaleYCurve;
    [SerializeField] private AnimationCurve releaseScaleXCurve;
    [SerializeField] private AnimationCurve releaseScaleYCurve;

    /// <summary>
    /// A negative value means no animation is playing; OnReset sets it to -1 and Update then skips
    /// scaling.
    /// </summary>
    private float scaleStartTime;
    private AnimationCurve currentXCurve;
    private AnimationCurve currentYCurve;

    public void Start()
    {
        OnReset();
    }
    
    public void OnGrab(Vector3 position)
    {
        if (visual != null)
        {
            var direction = position - transform.position;
            direction.z = 0;

            // Setting right points the visual's local X axis along the direction, so the X curve
            // stretches along it.
            visual.transform.right = direction;
            scaleStartTime = Time.time;
            currentXCurve = grabScaleXCurve;
            currentYCurve = grabScaleYCurve;
        }
    }

    public void OnReleaseGrab(Vector3 direction)
    {
        visual.transform.right = direction;
        scaleStartTime = Time.time;
        currentXCurve = releaseScaleXCurve;
        currentYCurve = releaseScaleYCurve;
    }

    public void Update()
    {
        if (scaleStartTime > 0)
        {
            // Progress runs from 0 to 1 over animTime and then holds at 1; for example, animTime
            // 0.2 gives 0.5 after 0.1 seconds, and the last curve value stays applied.
            var progress = Mathf.Clamp01((Time.time - scaleStartTime) / animTime);

            var scale = Vector3.one;
            scale.x = currentXCurve.Evaluate(progress);
            scale.y = currentYCurve.Evaluate(progress);
            // Z follows X so that depth scales together with the stretch.
            scale.z = scale.x;
            visual.transform.localScale = scale;
        }
    }

    public void OnRelease()
    {
    }

    public void OnReset()
    {
        scaleStartTime = -1;
        visual.transform.localScale = Vector3.one;
        visual.transform.right = Vector3.right;
    }
}
