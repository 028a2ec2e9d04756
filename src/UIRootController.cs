/*
 * Connects the app's menus to game events. At Awake it hands the app controller to every UIMenu
 * below it, inactive ones included, and subscribes to exit, start, end, pause and resume events;
 * at Start it shows the main menu. Starting and exiting show one menu and hide the rest through
 * UIMenusController. Game end shows the game-over screen without hiding others, and pause and
 * resume show and hide the pause screen.
 */
using OHM.UnityToolkit.UI;
using UnityEngine;

public class UIRootController : MonoBehaviour
{
	[SerializeField] private AppController appController;

	public UIMainMenu mainMenu;
	public UICoreGame coreGame;
	public UIGameOver gameOver;
	public UIPause pause; 

	private void Awake()
	{
		// Runs in Awake, before any menu's Start, so menus such as UIPause find appController
		// already set.
		InitSubMenus();

		appController.onGameExited.AddListener(OnGameExited);
		appController.coreGame.onGameStarted.AddListener(OnCoreGameStarted);
		appController.coreGame.onGameEnded.AddListener(OnCoreGameEnded);
		appController.coreGame.pauseController.onGamePaused.AddListener(OnCoreGamePaused);
		appController.coreGame.pauseController.onGameResumed.AddListener(OnCoreGameResumed);
	}

	private void Start()
	{
		mainMenu.Show();
	}

	private void OnCoreGameResumed()
	{
		this.pause.Hide();
	}

	private void OnCoreGamePaused()
	{
		this.pause.Show();
	}

	private void InitSubMenus()
	{
		UIMenu[] menus = GetComponentsInChildren<UIMenu>(true);

		foreach(var m in menus)
		{
			m.Setup(appController);
		}
	}

	public void OnGameExited()
	{
		this.mainMenu.Show();
		GetComponent<UIMenusController>().HideAllExcept(mainMenu);
	}

	public void OnCoreGameStarted()
	{
		this.coreGame.Show();
		GetComponent<UIMenusController>().HideAllExcept(coreGame);
	}

	public void OnCoreGameEnded()
	{
		this.gameOver.Show();
	}
}
