/*
 * Runs one round of play. Reset clears pooled instances and backgrounds, seeds a fresh level
 * generator, spawns and wires a pooled Character, and places it on the GrabStart. The first
 * successful jump calls Go, which starts scoring and the pause controller; the Character's death
 * stops both and raises onGameEnded. Each frame, Update extends the level up to the Character's
 * height. Time.timeScale follows the game speed of the last grabbed tile's difficulty zone, and
 * lastTimeScale keeps that speed so resuming from pause restores it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = OHM.UnityToolkit.Button;
using Random = System.Random;

public class CoreGameController : MonoBehaviour
{
    public PauseController pauseController;

    [SerializeField] public CoreGameDef def;

    [SerializeField] CamFollowCharacter camera;

    [SerializeField] public Character characterPrefab;

    [SerializeField] public Transform instanceCont;

    [SerializeField] public LevelDef levelDef;

    [SerializeField] LevelGenerator levelGenerator;

    [SerializeField] GameOverArea gameOverArea;

    [SerializeField] List<InfiniteBackground> backgrounds;

    [Header("Events")]
    [HideInInspector]
    public UnityEvent onGameEnded;
    [HideInInspector]
    public UnityEvent onGameStarted;

    public bool Started { get; private set; }
    
    public bool GameOver { get; private set; }
    
    public Character Character { get; private set; }

    private Random random;
    
    /// <summary>
    /// Game speed to restore after a pause; Reset sets it to 1 and each grab sets it to the zone
    /// speed.
    /// </summary>
    private float lastTimeScale;

    /// <summary>
    /// Set by Reset so that LateUpdate forces one downward jump on the next frame, after the
    /// Character has been placed.
    /// </summary>
    private bool jumpNextFrame;

    public void Start()
    {
        pauseController.onGamePaused.AddListener(OnGamePaused);
        pauseController.onGameResumed.AddListener(OnGameResumed);
        
        Reset();
    }

    public void Quit()
    {
        Character.scorer.Stop();
        pauseController.StopGame();
    }

    public bool Playable()
    {
        return !GameOver && !pauseController.Paused;
    }

    private void OnGamePaused()
    {
        Time.timeScale = 0f;
    }

    private void OnGameResumed()
    {
        Time.timeScale = lastTimeScale;
    }

    public void Clean()
    {
        foreach (var background in backgrounds)
        {
            background.Clear();
        }
        
        // After the bulk release, each direct child of instanceCont is also released one by one.
        PoolsManager.ReleaseAllPooledChildren(instanceCont);
        foreach (Transform child in instanceCont)
        {
            PoolsManager.ReleaseObject(child.gameObject);
        }
    }

    public void Reset()
    {
        GameOver = false;
        Started = false;
        
        Clean();

        // A fresh System.Random supplies the seed passed to the level generator for this round.
        random = new Random();
        
        levelGenerator.Setup(random.Next(), levelDef, instanceCont);

        Character = PoolsManager.InstantiatePrefab(characterPrefab, instanceCont);
        Character.gameObject.SetActive(true);
        // A pooled Character that is reused still holds the listeners of its earlier runs, so they
        // are removed before they are added again.
        Character.onDie.RemoveListener(OnCharacDie);
        Character.onGrab.RemoveListener(OnCharacGrab);
        Character.onDie.AddListener(OnCharacDie);
        Character.onGrab.AddListener(OnCharacGrab);
        
        Character.Setup(def);

        camera.Reset(Character);
        gameOverArea.Init(Character, levelDef);

        // An initial stretch up to height 50 is generated first, because the GrabStart is looked
        // up among the generated children on the next line.
        levelGenerator.UpdateGenerationUpTo(Vector3.zero + new Vector3(0, 50.0f), gameOverArea.transform.position);

        Character.transform.position = instanceCont.GetComponentInChildren<GrabStart>().transform.position;

        jumpNextFrame = true;
        // Reset always starts at normal speed, whatever zone the previous run ended in.
        Time.timeScale = 1f;
        lastTimeScale = 1f;
    }

    private void OnCharacGrab()
    {
        // The zone speed of the tile just grabbed becomes the time scale; for example, gameSpeed
        // 1.5 runs the game 50% faster until the next grab or pause.
        lastTimeScale = Character.TileHandler.LastTile.difficultyZone.gameSpeed;
        Time.timeScale = lastTimeScale;
    }

    public void Go()
    {
        onGameStarted.Invoke();
        Started = true;
        Character.scorer.Go();
        pauseController.StartGame();
    }

    public void TryJump(Vector2 direction)
    {
        var jumped = Character.TryJump(direction);
        // Only the first successful jump of a round starts the game; later jumps only move the
        // Character.
        if (jumped && !Started)
        {
            Go();
        }
    }

    private void OnCharacDie()
    {
        Character.scorer.Stop();
        GameOver = true;
        onGameEnded.Invoke();
        Started = false;
        pauseController.StopGame();
    }

    public void Update()
    {
        // Generation follows the Character's position each frame, with the game over area's
        // position as the second bound.
        levelGenerator.UpdateGenerationUpTo(Character.transform.position, gameOverArea.transform.position);
    }

    private void LateUpdate()
    {
        if (jumpNextFrame)
        {
            Character.ForceJump(Vector2.down);
            jumpNextFrame = false;
        }
    }
}
