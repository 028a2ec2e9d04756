/*
 * Tells whether a screen point lies in the rectangle of any Button active in the hierarchy,
 * scanning all Buttons on each call.
 */
using UnityEngine;

namespace OHM.UnityToolkit
{
	public static class UIUtils
	{
		public static bool IsInputOverUIButton(Vector3 screenPosition)
		{
			foreach (UnityEngine.UI.Button button in Object.FindObjectsOfType<UnityEngine.UI.Button>())
			{
				if (button.gameObject.activeInHierarchy &&
					RectTransformUtility.RectangleContainsScreenPoint((RectTransform)button.transform, screenPosition))
				{
					return true;
				}
			}
			return false;
		}
	}
}
