using UnityEngine;

/// <summary>
/// Empty component, usable only as a marker on a tile object.
/// </summary>
public class TileBase : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
