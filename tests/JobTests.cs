using System.Linq;
using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played from the start as a player would.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void LaunchShowsTheSavedBestAndTheVersion()
	{
		LaunchWithBest(42);

		Do("wait 0.1");

		Assert.Equal(new[] { "MainMenu" }, Menus());
		Assert.Equal("42", Text("BestScore"));
		Assert.Equal("v" + Application.version, Text("Version"));
		Assert.Equal("<mspace=\"1\">000042</mspace>", Find<TMPro.TextMeshPro>().text);
		Assert.Null(Find<Sandbox>());
	}

	[Theory]
	[InlineData("click Play")]
	[InlineData("drag 540 900 540 500")]
	public void PlayOrAFirstValidDragStartsTheRun(string command)
	{
		Do("wait 0.5");
		Do(command);
		Do("wait 1.5");

		Assert.Equal(new[] { "CoreGameUI" }, Menus());
		Assert.True(scene.CoreGame.Started);
		Assert.True(Character.scorer.Score >= 25);
		Assert.Equal(Character.scorer.Score.ToString(), Text("Score"));
	}

	[Fact]
	public void LevelIsLaidUpwardZoneByZoneAndFreedBelowTheGameOverArea()
	{
		ForceTile("MovingTile");
		Do("click Play");
		Climb(2);
		TileZone[] tiles = UnityEngine.Object.FindObjectsOfType<TileZone>();

		Assert.Equal("StartTile(Clone)", tiles[0].tile.name);
		Assert.Equal(5f, tiles[0].transform.position.y);
		Assert.All(tiles.Skip(1), t => Assert.Equal("MovingTile(Clone)", t.tile.name));
		Assert.Equal(tiles.Select((t, i) => 5f + 10 * i), tiles.Select(t => t.transform.position.y));
		Assert.True(tiles.Last().transform.position.y + 5 >= Character.transform.position.y + 15);
		Assert.All(tiles, t => Assert.Equal(2, t.GetComponentsInChildren<DeadlyObstacle>().Count(d => d.name == "DeathZone")));

		Do("wait 50");

		Assert.True(Find<GameOverArea>().transform.position.y > 10);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<TileZone>(), t => t.tile.name == "StartTile(Clone)");
		Assert.True(Character.Alive);

		Do("wait 10");

		Assert.False(Character.Alive);
		Assert.Equal(new[] { "GameOver" }, Menus());
	}

	[Fact]
	public void DragDownAimsAndReleaseJumpsTheOtherWay()
	{
		Do("click Play");
		Do("wait 0.5");
		LineRenderer line = Character.GetComponentsInChildren<LineRenderer>(true)[0];

		Mouse(540, 900, true);
		Mouse(540, 850, true);
		Assert.True(line.gameObject.activeSelf);
		Assert.InRange((line.GetPosition(2) - line.GetPosition(0)).magnitude, 0.7f, 0.9f);
		Mouse(540, 1000, true);
		Assert.False(line.gameObject.activeSelf);
		Mouse(540, 1000, false);
		Do("wait 0.5");
		Assert.Equal(2.5f, Character.transform.position.y);

		Mouse(540, 900, true);
		Mouse(140, 490, true);
		Assert.Equal(5, line.positionCount);
		Assert.Equal(4.5f, line.GetPosition(2).x, 2);
		Mouse(140, 490, false);
		Do("wait 0.2");
		Assert.True(Character.transform.position.x > 1 && Character.transform.position.y > 2.5f);
	}

	[Fact]
	public void APressOnAButtonStartsNoDrag()
	{
		Do("click Play");
		Do("wait 0.5");

		Do("drag 100 1820 100 1200");
		Do("wait 0.5");

		Assert.Equal(2.5f, Character.transform.position.y);
		Assert.False(scene.CoreGame.pauseController.Paused);
	}

	[Fact]
	public void TouchingAHoldGrabsItAndDamagesABreakableHold()
	{
		GrabObject hold = GrabBreakableHold();

		Assert.Equal(hold.transform.position, Character.transform.position);
		Assert.False(hold.GetComponent<Health>().Alive);
		Assert.Equal("Dead", hold.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
		Assert.True(hold.GetComponentsInChildren<Transform>().First(t => t.name == "Visual").right.y < -0.9f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<FX>(), fx => fx.name == "ReleaseFx(Clone)");
	}

	[Fact]
	public void GrabsScoreHeightAndPerfectBonusesWithPopups()
	{
		ForceTile("MovingTile");
		Do("click Play");
		Climb(2);
		Do("wait 0.5");

		Assert.Equal(125 + 20 + 40, Character.scorer.Score);
		Assert.True(Character.scorer.OnFire);
		Assert.Equal("185", Text("Score"));
		string[] popups = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => t.text).ToArray();
		Assert.Contains("+20", popups);
		Assert.Contains("+40", popups);
		Assert.Contains("Perfect!", popups);
		UIAlignToWorldPosition popup = UnityEngine.Object.FindObjectsOfType<UIAlignToWorldPosition>().Last();
		Assert.Equal(Character.transform.position.y + 1, popup.targetPosition.y, 2);
		Assert.Equal(Camera.main.WorldToScreenPoint(popup.targetPosition), popup.transform.position);
	}

	[Fact]
	public void PerfectTimerRunsDownNearTheCharacterAndFreezesOnGrab()
	{
		Do("click Play");
		Do("wait 1");
		GrabTimer timer = Find<GrabTimer>("Hold");
		Transform visual = timer.GetComponentsInChildren<Transform>(true).First(t => t.name == "TimerVisual");
		SpriteMask mask = timer.GetComponentInChildren<SpriteMask>();

		Assert.InRange(timer.GetPerfectTimer(), 0.4f, 0.6f);
		Assert.Equal(timer.GetPerfectTimer(), visual.localScale.x, 1);
		Assert.Equal(1 - timer.GetPerfectTimer(), mask.alphaCutoff, 1);

		Do("wait 1.5");
		Climb(1);

		Assert.True(timer.IsEnded);
		Assert.False(timer.EndedPerfect);
		Assert.False(visual.gameObject.activeSelf);
		Assert.Equal(1f, mask.alphaCutoff);
		Assert.Equal(75 + 10, Character.scorer.Score);
	}

	[Fact]
	public void AZoneSetsTheGameSpeedAndTheRiseAndTheCameraFollows()
	{
		DifficultyZone easy = scene.LevelDef.difficultyZones[1];
		easy.gameSpeed = 1.5f;
		easy.deadZoneSpeed = 1f;
		Do("click Play");
		Climb(2);
		float areaY = Find<GameOverArea>().transform.position.y;

		Do("wait 1");

		Assert.Equal(1.5f, Time.timeScale);
		Assert.Equal(areaY + 1.5f, Find<GameOverArea>().transform.position.y, 1);
		Transform cam = Camera.main.transform;
		Assert.Equal(Character.transform.position.y + 3, cam.position.y, 1);
		BackgroundPrefab[] backgrounds = Find<InfiniteBackground>().GetComponentsInChildren<BackgroundPrefab>();
		CameraUtils.CamBounds bounds = CameraUtils.GetCamBounds(Camera.main, 10);
		Assert.True(backgrounds.Min(b => b.transform.position.y) - 10 <= bounds.bottom);
		Assert.True(backgrounds.Max(b => b.transform.position.y) + 10 >= bounds.top);
	}

	[Fact]
	public void HazardsTileSwingsAnAxeAnimatesAndShootsAtThePlayer()
	{
		ForceTile("HazardsTile");
		Do("click Play");
		Climb(2);

		Assert.Equal(new Vector3(0, 0, 1), Find<RotatingAxe>().GetComponent<HingeJoint>().axis);
		Assert.True(Find<TriggerAnim>().GetComponent<Animation>().isPlaying);
		Projectile projectile = Find<Projectile>();
		Assert.True(Vector3.Dot(projectile.moveSpeed, Character.transform.position - projectile.transform.position) > 0);

		Do("wait 6");

		Assert.False(Character.Alive);
	}

	[Fact]
	public void DeathEndsTheRunAndANewBestIsSavedForTheNextLaunch()
	{
		Do("click Play");
		Climb(1);
		Do("drag 540 900 140 490");
		Do("wait 2");

		Assert.False(Character.Alive);
		Assert.Equal(new[] { "GameOver" }, Menus());
		int score = Character.scorer.Score;
		Assert.Equal(score.ToString(), Text("GameOverScore"));
		Assert.Equal("Best!", Text("Best"));

		Unload();
		Launch();
		Do("wait 0.1");

		Assert.Equal(score.ToString(), Text("BestScore"));
	}

	[Fact]
	public void PauseStopsTimeAndResumeCountsDown()
	{
		Do("click Play");
		Do("wait 0.5");

		Do("click Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Pause", Menus());
		Do("click Resume");
		Do("wait 1.5");
		Assert.Equal("2", Text("Resuming"));
		Assert.Equal(0f, Time.timeScale);

		Do("wait 1.6");

		Assert.Equal(new[] { "CoreGameUI" }, Menus());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(scene.CoreGame.pauseController.Paused);
	}

	/// <summary>A restarted run scores its drop onto the start hold too, and its death ends it once.</summary>
	[Theory]
	[InlineData("wait 0.1", 0)]
	[InlineData("click Restart", 10)]
	public void AfterADeathTheNextRunPlays(string restart, int startGrab)
	{
		Do("click Play");
		Do("drag 540 900 140 490");
		Do("wait 2");
		Assert.False(Character.Alive);

		Do("click Quit");
		Do("click Play");
		Do(restart);
		Do("wait 0.5");
		Assert.True(scene.CoreGame.Started);
		Climb(1);

		Assert.True(Character.Alive);
		Assert.Equal(7.5f, Character.transform.position.y);
		Assert.Equal(75 + startGrab + 20, Character.scorer.Score);

		int ended = 0;
		scene.CoreGame.onGameEnded.AddListener(() => ended++);
		Do("drag 540 900 140 490");
		Do("wait 2");
		Assert.Equal(1, ended);
	}

	/// <summary>
	/// Restart starts the new run at once, Quit goes back to the main menu; either way the next run
	/// drops onto the start hold and climbs from a fresh score, and a restart scores that drop too.
	/// </summary>
	[Theory]
	[InlineData("click Restart", "wait 0.1", "CoreGameUI", 10)]
	[InlineData("click Quit", "click Play", "MainMenu", 0)]
	public void RestartOrQuitFromThePauseStartsANewLevelThatPlays(string command, string next, string menu, int startGrab)
	{
		Do("click Play");
		Climb(2);
		Do("click Pause");

		Do(command);

		Assert.Equal(new[] { menu }, Menus());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(2.5f, Character.transform.position.y);
		Assert.Equal(menu == "CoreGameUI", scene.CoreGame.Started);
		Do(next);
		Do("wait 0.5");
		Climb(1);
		Assert.True(Character.Alive);
		Assert.Equal(7.5f, Character.transform.position.y);
		Assert.Equal(75 + startGrab + 20, Character.scorer.Score);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "Perfect!");
	}
}
