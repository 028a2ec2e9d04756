/*
 * Caches the parent GrabObject and Rigidbody in Awake so that other code can reach them from this
 * area.
 */
using UnityEngine;

public class GrabArea : MonoBehaviour
{
    public GrabObject grabObj;
    public Rigidbody grabBody;
    public int priority;

    private void Awake()
    {
        grabObj = GetComponentInParent<GrabObject>();
        grabBody = GetComponentInParent<Rigidbody>();
    }
}
