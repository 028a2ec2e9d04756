/*
 * In-game HUD that feeds the character's score to a counter every frame. On each perfect grab it
 * pops a score label and a perfect label from pools at the grab's world position. Show clears
 * popups left from an earlier game and subscribes to the scorer's perfect-grab event and to the
 * game-end event, which hides this menu. Restart and Pause are forwarded to the app controller and
 * the pause controller.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.UI;
using UnityEngine;

public class UICoreGame : UIMenu
{
	[SerializeField] private UIIncrementableCounter score;
	[SerializeField] private RectTransform spawnContainer;
	[SerializeField] private RectTransform poppingScorePrefab;
	[SerializeField] private RectTransform poppingPerfectPrefab;
	[SerializeField] private Vector2 perfectDelta;
	[SerializeField] private float perfectRotation;
	
	public void Update()
	{
		this.score.SetTargetValue(this.appController.coreGame.Character.scorer.Score);
	}

	public void Restart()
	{
		this.appController.RestartCurrent();
	}

	public override void Show()
	{
		base.Show();

		// Pooled grandchildren are released first, then each direct child of the container, so no
		// popup remains from before.
		PoolsManager.ReleaseAllPooledChildren(this.spawnContainer);

		foreach(RectTransform child in spawnContainer)
		{
			PoolsManager.ReleaseObject(child.gameObject);
		}

		// The listeners of an earlier show are removed before they are added again.
		appController.coreGame.Character.scorer.onPerfectGrabScore.RemoveListener(OnPerfect);
		appController.coreGame.Character.scorer.onPerfectGrabScore.AddListener(OnPerfect);
		appController.coreGame.onGameEnded.RemoveListener(OnEnd);
		appController.coreGame.onGameEnded.AddListener(OnEnd);
	}

	private void OnEnd()
	{
		Hide();
	}

	public void Pause()
	{
		this.appController.coreGame.pauseController.Pause();
	}

	private void OnPerfect(int score, Transform grab)
	{
		SpawnBonusScore(score, grab);
		SpawnPerfect(grab);
	}

	private void SpawnBonusScore(int score, Transform grab)
	{
		RectTransform rectTransform = PoolsManager.InstantiatePrefab(this.poppingScorePrefab, this.spawnContainer);
		rectTransform.gameObject.SetActive(true);
		// A score of 30 shows as "+30".
		rectTransform.GetComponent<TextWrapper>().text = "+" + score.ToString();
		this.AlignToGrab(rectTransform, grab);
	}

	private void SpawnPerfect(Transform grab)
	{
		RectTransform rectTransform = PoolsManager.InstantiatePrefab(this.poppingPerfectPrefab, this.spawnContainer);
		rectTransform.gameObject.SetActive(true);
		this.AlignToGrab(rectTransform, grab);
	}

	private void AlignToGrab(RectTransform rectTransform, Transform grab)
	{
		Vector3 deltaScreen = perfectDelta;
		float screenRotation = perfectRotation;

		// For a grab left of x 0, the offset and tilt are mirrored: perfectDelta (1.5, 1) with
		// rotation 10 become (-1.5, 1) and -10.
		if (grab.transform.position.x < 0)
		{
			deltaScreen.x *= -1;
			screenRotation *= -1;
		}

		// The offset is added in world units to the grab's position.
		rectTransform.GetComponent<UIAlignToWorldPosition>().targetPosition = grab.transform.position + deltaScreen;
		rectTransform.localRotation = Quaternion.Euler(0, 0, screenRotation);
	}
}
