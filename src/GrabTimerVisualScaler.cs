/*
 * Shrinks a transform along the chosen axes in step with GrabTimer's remaining perfect fraction,
 * and hides it once the timer has ended.
 */
using UnityEngine;

[RequireComponent(typeof(GrabTimer))]
public class GrabTimerVisualScaler : MonoBehaviour
{
    [SerializeField] private Transform transformToScale;
    [SerializeField] private bool xScale;
    [SerializeField] private bool yScale;
    [SerializeField] private bool zScale;

    private GrabTimer grabTimer;

    private void Start()
    {
        grabTimer = GetComponent<GrabTimer>();
    }

    private void Update()
    {
        if (grabTimer.IsEnded)
        {
            transformToScale.gameObject.SetActive(false);
        }
        else
        {
            transformToScale.gameObject.SetActive(true);

            var progress = grabTimer.GetPerfectTimer();

            // Starts from the current scale so that unselected axes keep their values; for
            // example, with only xScale set and 0.25 left, X becomes 0.25 while Y and Z stay as
            // they are.
            var scale = transformToScale.transform.localScale;
            
            if (xScale)
            {
                scale.x = progress;
            }

            if (yScale)
            {
                scale.y = progress;
            }

            if (zScale)
            {
                scale.z = progress;
            }

            transformToScale.transform.localScale = scale;
        }
    }
}
