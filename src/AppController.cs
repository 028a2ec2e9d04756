/*
 * Connects the game session to the menu and to saved data. On wake it caps the frame rate and
 * listens for the end of each game. Quit stops and resets the game, then raises onGameExited,
 * while RestartCurrent resets and starts again.
 */
using OHM.UnityToolkit;
using UnityEngine;
using UnityEngine.Events;

public class AppController : MonoBehaviour {
    public CoreGameController coreGame;
    public SavedDataController savedDataController;
    public UnityEvent onGameExited;

    public void Awake() {
        Application.targetFrameRate = 60;
        coreGame.onGameEnded.AddListener(OnGameEnded);
    }

    public void Quit() {
        coreGame.Quit();
        coreGame.Reset();
        onGameExited.Invoke();
    }

    public void RestartCurrent() {
        coreGame.Reset();
        coreGame.Go();
    }

    private void OnGameEnded() {
        int best = savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
        int current = coreGame.Character.scorer.Score;
        // Only a strictly higher score is written and saved. A best of 120 and a score of 150
        // store 150, while a tie at 120 saves nothing.
        if (current > best) {
            savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, current);
            savedDataController.SaveData();
        }
    }
}
