/*
 * Base for menus shown and hidden by switching their own GameObject on and off, with interactions
 * logged under the object's name.
 */
using UnityEngine;

namespace OHM.UnityToolkit.UI
{
	public class UIMenuBase : MonoBehaviour
	{
		public virtual void Show()
		{
			this.gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			this.gameObject.SetActive(false);
		}

		protected void OnInteraction(string interaction)
		{
			Debug.Log(this.name + ": " + interaction);
		}
	}
}
