namespace OHM.UnityToolkit
{
	public class Button : UnityEngine.UI.Button
	{
	}
}
