/*
 * Pause screen that shows its panel when shown, swaps the panel for a countdown once the pause
 * controller starts resuming, and forwards Resume, Restart and Quit. Start subscribes through
 * appController, so Setup must have run before it.
 */
using OHM.UnityToolkit.UI;
using UnityEngine;

public class UIPause : UIMenu
{
	[SerializeField] private GameObject pausePanel;
	[SerializeField] private UIIncrementableCounter resumingCounter;

	public void Start()
	{
		this.appController.coreGame.pauseController.onGameResuming.AddListener(this.OnResuming);
	}

	private void OnResuming()
	{
		this.pausePanel.SetActive(false);
		this.resumingCounter.gameObject.SetActive(true);
	}

	public override void Show()
	{
		base.Show();
		this.pausePanel.SetActive(true);
		// Each show starts from the panel, with the countdown hidden.
		this.resumingCounter.gameObject.SetActive(false);
	}


	public void Resume()
	{
		this.appController.coreGame.pauseController.Resume();
	}

	public void Restart()
	{
		this.appController.RestartCurrent();
	}

	public void Quit()
	{
		this.appController.Quit();
	}

	private void Update()
	{
		if(this.appController.coreGame.pauseController.Resuming)
		{
			// The countdown shows whole seconds rounded up: 2.4 seconds left shows 3, and 0.2
			// shows 1.
			resumingCounter.SetTargetValue((int)this.appController.coreGame.pauseController.ResumingRemainingTime + 1);
		}
	}
}
