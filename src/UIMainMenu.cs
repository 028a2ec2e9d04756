/*
 * Main menu that resets the core game each time it is shown and displays the saved best score and
 * the build's long version name. StartGame starts the game, records the interaction and hides the
 * menu.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class UIMainMenu : UIMenu
{
	[SerializeField] private TextWrapper score;
	[SerializeField] private TextWrapper version;

	public override void Show()
	{
		base.Show();

		this.appController.coreGame.Reset();
		UpdateBestScore();
		this.version.text = VersionUtils.GetVersionData().GetVersionLongName();
	}

	public void StartGame()
	{
		this.appController.coreGame.Go();
		OnInteraction("hide");
		base.Hide();
	}

	private void UpdateBestScore()
	{
		this.score.text = this.appController.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT).ToString();
	}
}
