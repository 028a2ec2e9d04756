/*
 * Empty marker component; Character checks grabbed objects for it.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class AutoRebounce : MonoBehaviour {
}
