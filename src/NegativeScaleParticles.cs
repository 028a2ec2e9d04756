/*
 * Turns the object 180 degrees around z when its world x scale is negative, and back to no
 * rotation otherwise, on Start and on every pool reset.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class NegativeScaleParticles : MonoBehaviour, PooledObjectListener
{
	public void OnRelease()
	{
		
	}

	public void OnReset()
	{
		if(transform.lossyScale.x < 0)
		{
			transform.localRotation = Quaternion.Euler(0, 0, 180);
		}
		else
		{
			transform.localRotation = Quaternion.identity;
		}
	}

	void Start()
	{
		OnReset();
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
