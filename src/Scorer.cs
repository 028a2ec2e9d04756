/*
 * Tracks a score made of the highest height reached times a multiplier, plus grab bonuses,
 * counting only between Go and Stop. Reset must run first to supply the definition. A perfect grab
 * raises a combo capped at maxCombo and scores perfectGrabScore times the combo. A simple grab
 * scores a flat amount and clears the combo. Both kinds of grab raise an event with the points and
 * the grabbed transform.
 */
using UnityEngine;
using UnityEngine.Events;

public class Scorer : MonoBehaviour
{
	private CoreGameDef def;

	private int distanceScore;
	private int bonusScore;
	private int combo;
	private bool canScore;

	[HideInInspector] public ScoreEvent onSimpleGrabScore = new ScoreEvent();
	[HideInInspector] public ScoreEvent onPerfectGrabScore = new ScoreEvent();

	public int Score
	{
		get
		{
			return distanceScore + bonusScore; 
		}
	}

	public bool OnFire
	{
		get
		{
			return combo >= def.fireCombo;
		}
	}

	public void Reset(CoreGameDef def)
	{
		this.def = def;
		this.distanceScore = 0;
		this.bonusScore = 0;
		this.combo = 0;
	}

	public void Go()
	{
		this.canScore = true;
	}

	public void Stop()
	{
		this.canScore = false;
	}

	public void ScoreSimpleGrab(Transform grab)
	{
		if (!this.canScore)
			return;

		this.bonusScore += this.def.simpleGrabScore;
		this.combo = 0;

		onSimpleGrabScore.Invoke(this.def.simpleGrabScore, grab);
	}

	public void ScorePerfectGrab(Transform grab)
	{
		if (!this.canScore)
			return;

		this.combo = Mathf.Min(this.def.maxCombo, this.combo + 1);
		// With perfectGrabScore 10, three perfect grabs in a row score 10, 20 and then 30.
		int deltaScore = this.def.perfectGrabScore * this.combo;
		this.bonusScore += deltaScore;

		onPerfectGrabScore.Invoke(deltaScore, grab);
	}

	public void Update()
	{
		if (!this.canScore)
			return;

		int distanceScore = (int)(transform.position.y * def.distanceScoreMultiplier);

		// Distance score only rises, so falling back down never lowers it.
		if (distanceScore > this.distanceScore)
		{
			this.distanceScore = distanceScore;
		}
	}

	public class ScoreEvent : UnityEvent<int, Transform>
	{
		
	}
}
