/*
 * Draws an editor wireframe box of size, scaled by the world scale.
 */
using UnityEngine;

public class BackgroundPrefab : MonoBehaviour {
	public Vector3 size;
	
	public void OnDrawGizmos() {
		var scaledSize = size;
		scaledSize.Scale(transform.lossyScale);
		Gizmos.DrawWireCube(transform.position, scaledSize);
	}
}
