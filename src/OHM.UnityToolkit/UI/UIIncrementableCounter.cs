/*
 * Counts a shown integer toward a target: SetTargetValue restarts from the value now shown, and
 * Update writes each rounded step through TextWrapper.
 */
using System;
using UnityEngine;

namespace OHM.UnityToolkit.UI
{
	public class UIIncrementableCounter : MonoBehaviour
	{
		[SerializeField] private float duration;

		private int startValue;
		private int targetValue;
		private int shownValue;
		private float startTime;

		public void SetTargetValue(int target)
		{
			if (target == this.targetValue)
			{
				return;
			}
			this.startValue = this.shownValue;
			this.targetValue = target;
			this.startTime = Time.unscaledTime;
		}

		// Unscaled time: the resume countdown runs while the game is stopped.
		private void Update()
		{
			// A duration of zero or less shows the target at once.
			float progress = this.duration > 0 ? (Time.unscaledTime - this.startTime) / this.duration : 1f;
			// From 0 to 10 at progress 0.25 the lerp gives 2.5, which Math.Round, rounding to
			// even, shows as 2.
			this.shownValue = (int)Math.Round(Mathf.Lerp(this.startValue, this.targetValue, progress));
			GetComponent<TextWrapper>().text = this.shownValue.ToString();
		}
	}
}
