/*
 * Base for the game's menus. Setup stores the app controller and then calls the OnSetup hook for
 * subclasses; appController stays null until Setup runs.
 */
using OHM.UnityToolkit.UI;
using UnityEngine;

public class UIMenu : UIMenuBase
{
	protected AppController appController;

	public void Setup(AppController controller)
	{
		this.appController = controller;

		OnSetup();
	}

	public virtual void OnSetup()
	{
		
	}
}
