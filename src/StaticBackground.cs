/*
 * Moves this object to the camera's x and y every frame while keeping its own z, so the background
 * holds still on screen.
 */
using UnityEngine;

public class StaticBackground : MonoBehaviour
{
	[SerializeField] private Camera cam;

	private void Update()
	{
		Vector3 pos = transform.position;
		pos.x = cam.transform.position.x;
		pos.y = cam.transform.position.y;

		transform.position = pos;
	}
}
