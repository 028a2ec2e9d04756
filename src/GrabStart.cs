/*
 * Marks the spot where CoreGameController places the Character on reset.
 */
using UnityEngine;

public class GrabStart : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
