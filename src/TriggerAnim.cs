/*
 * Plays its Animation once, the first time this object comes within yDeltaTrigger vertically of
 * the game's character. It rewinds the animation when the pool releases the object, so it can play
 * again on reuse.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class TriggerAnim : MonoBehaviour, PooledObjectListener
{
	[SerializeField, Tooltip("Will be trigger when the y delta with the player became lower")] private float yDeltaTrigger;

	private Animation anim;
	private Character charac;
	private bool triggered;

	private void Awake()
	{
		triggered = false;
		anim = this.GetRequiredComponent<Animation>();
		// Autoplay is turned off so the animation waits for the trigger.
		anim.playAutomatically = false;
		// The character is looked up once from a CoreGameController in the parents, so the object
		// must sit under one.
		charac = GetComponentInParent<CoreGameController>().Character;
	}

	// Update is called once per frame
	private void Update()
	{
		if (!triggered)
		{
			// Only vertical distance counts: with yDeltaTrigger 5 it fires once the gap in y is
			// below 5, whatever the x gap.
			float yDelta = Mathf.Abs(transform.position.y - charac.transform.position.y);

			if (yDelta < yDeltaTrigger)
			{
				Trigger();
			}
		}
	}

	private void Trigger()
	{
		anim.Play();
		triggered = true;
	}

	public void OnRelease()
	{
		this.triggered = false;
		anim.Stop();
		anim.Rewind();
	}

	public void OnReset()
	{
		
	}
}
