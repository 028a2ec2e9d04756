/*
 * Hides each UIMenuBase on this object or below it, inactive ones included, except the given menu.
 */
using UnityEngine;

namespace OHM.UnityToolkit.UI
{
	public class UIMenusController : MonoBehaviour
	{
		public void HideAllExcept(UIMenuBase menu)
		{
			foreach (UIMenuBase other in GetComponentsInChildren<UIMenuBase>(true))
			{
				if (other != menu)
				{
					other.Hide();
				}
			}
		}
	}
}
