/*
 * Something the Character can hold. Grab and Release notify every IGrabListener in its children,
 * play FX and close its GrabTimer. With destroyOnRelease, a release makes the object refuse
 * further grabs and returns it to the pool after destroyDelay seconds. OnReset re-enables grabbing
 * when the pool hands the object back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class GrabObject : MonoBehaviour, PooledObjectListener
{
    [SerializeField] private FX grabFx;
    [SerializeField] private FX releaseFx;
    [SerializeField] private FX grabPerfectFx;
    [SerializeField] public float grabSpringDuration;
    [SerializeField] public AnimationCurve grabSpringCurve;
    [SerializeField] public float grabScale = 1.0f;

    [SerializeField] private bool destroyOnRelease;
    [SerializeField] private float destroyDelay;

    private bool canGrab = true;

    public GrabTimer timer;

    public void Start()
    {
        timer = GetComponent<GrabTimer>();
        canGrab = true;
    }

    public void Grab(Vector3 position)
    {
        foreach (var listener in GetComponentsInChildren<IGrabListener>())
        {
            listener.OnGrab(position);
        }

        if (timer != null)
        {
            // The perfect FX plays only if the grab lands while the timer is still inside its
            // perfect window; End then records that result.
            if (timer.IsPerfect && grabPerfectFx != null)
            {
                grabPerfectFx.PlayInstance(transform, transform.parent);
            }
            
            timer.End();
        }
    }

    public void Release(Vector3 direction)
    {
        foreach (var listener in GetComponentsInChildren<IGrabListener>())
        {
            listener.OnReleaseGrab(direction);
        }

        // canGrab is cleared at once so the object cannot be grabbed again during the delay before
        // it returns to the pool.
        if (destroyOnRelease)
        {
            canGrab = false;
            StartCoroutine(DelayReleaseObject(gameObject, destroyDelay));
        }
        
        releaseFx.PlayInstance(transform, transform.parent);
    }

    private IEnumerator DelayReleaseObject(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        PoolsManager.ReleaseObject(this.gameObject);

        yield return null;
    }
    
    public bool CanGrab()
    {
        return canGrab;
    }

    public void OnRelease()
    {
    }

    public void OnReset()
    {
        canGrab = true;
    }
}
