/*
 * Game-over screen that counts up to the final score and shows the best marker when the score is
 * at least the saved best. Quit records the interaction and quits through the app controller.
 */
using OHM.UnityToolkit.UI;
using UnityEngine;

public class UIGameOver : UIMenu
{
	[SerializeField] private UIIncrementableCounter scoreCounter;
	[SerializeField] private GameObject best;

	public override void Show()
	{
		base.Show();

		int score = appController.coreGame.Character.scorer.Score;
		this.scoreCounter.SetTargetValue(score);

		int bestScore = this.appController.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
		this.best.SetActive(score >= bestScore);
	}

	public void Quit()
	{
		OnInteraction("Quit");
		this.appController.Quit();
	}
}
