using UnityEngine;

public interface IGrabListener
{
	void OnGrab(Vector3 position);
	void OnReleaseGrab(Vector3 direction);
}
