/*
 * Shows the perfect timer through a sprite mask: the alpha cutoff rises as the window drains, and
 * after End it is set to 0 on a perfect grab and 1 otherwise.
 */
using UnityEngine;

public class GrabTimerVisualMask : MonoBehaviour
{
    [SerializeField] private SpriteMask spriteMask;

    private GrabTimer grabTimer;

    private void Start()
    {
        grabTimer = GetComponentInParent<GrabTimer>();
    }

    private void Update()
    {
        if (grabTimer.IsEnded)
        {
            spriteMask.alphaCutoff = grabTimer.EndedPerfect ? 0f : 1f;
        }
        else
        {
            var progress = grabTimer.GetPerfectTimer();
            spriteMask.alphaCutoff = 1f - progress;
        }
    }
}
