using UnityEngine;
using UnityEngine.Events;

namespace OHM.UnityToolkit
{
	public class PauseController : MonoBehaviour
	{
		public UnityEvent onGamePaused;
		public UnityEvent onGameResuming;
		public UnityEvent onGameResumed;

		[SerializeField] private float resumeDuration = 3f;

		private bool started;

		public bool Paused { get; private set; }
		public bool Resuming { get; private set; }
		public float ResumingRemainingTime { get; private set; }

		public void StartGame()
		{
			this.started = true;
			ClearPause();
		}

		public void StopGame()
		{
			this.started = false;
			ClearPause();
		}

		public void Pause()
		{
			if (!this.started || this.Paused)
			{
				return;
			}
			this.Paused = true;
			this.onGamePaused.Invoke();
		}

		public void Resume()
		{
			if (!this.Paused || this.Resuming)
			{
				return;
			}
			this.Resuming = true;
			this.ResumingRemainingTime = this.resumeDuration;
			this.onGameResuming.Invoke();
		}

		// Unscaled time: the game is stopped (timeScale 0) while paused.
		private void Update()
		{
			if (!this.Resuming)
			{
				return;
			}

			this.ResumingRemainingTime -= Time.unscaledDeltaTime;
			if (this.ResumingRemainingTime <= 0)
			{
				ClearPause();
				this.onGameResumed.Invoke();
			}
		}

		private void ClearPause()
		{
			this.Paused = false;
			this.Resuming = false;
			this.ResumingRemainingTime = 0;
		}
	}
}
