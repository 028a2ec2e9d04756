/*
 * Gets and sets the text of this object's Text component, fetched again on every access.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit
{
	public class TextWrapper : MonoBehaviour
	{
		public string text
		{
			get { return GetComponent<Text>().text; }
			set { GetComponent<Text>().text = value; }
		}
	}
}
