/*
 * Every LateUpdate, places this object at the main camera's screen position of targetPosition.
 */
using UnityEngine;

namespace OHM.UnityToolkit.UI
{
	public class UIAlignToWorldPosition : MonoBehaviour
	{
		public Vector3 targetPosition;

		private void LateUpdate()
		{
			this.transform.position = Camera.main.WorldToScreenPoint(this.targetPosition);
		}
	}
}
