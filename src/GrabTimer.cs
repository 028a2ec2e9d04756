/*
 * Tracks the perfect window of a grab target. Once the game has started and the Character comes
 * within activateDistY vertically, a window of def.perfectDuration seconds opens. End freezes
 * whether the grab landed inside it. GetPerfectTimer reports the remaining fraction for the visual
 * components.
 */
using OHM.UnityToolkit;
using UnityEngine;

public class GrabTimer : MonoBehaviour, PooledObjectListener
{
    [SerializeField] private float activateDistY;
    private CoreGameController coreController;

    public bool IsPerfect { get; private set; }
    public bool IsEnded { get; private set; }
    public bool EndedPerfect { get; private set; }

    /// <summary>
    /// -1 means the window has not opened yet; both Update and GetPerfectTimer test for it.
    /// </summary>
    private float activateTime = -1.0f;
    
    private void Start()
    {
        OnReset();
    }

    public void Update()
    {
        if (IsEnded)
        {
            return;
        }
        
        if (activateTime == -1)
        {
            if (coreController.Started)
            {
                var dist = Mathf.Abs(coreController.Character.transform.position.y - this.transform.position.y);
                if (dist <= activateDistY)
                {
                    activateTime = Time.time;
                    IsPerfect = true;
                }
            }
        }
        else
        {
            if (IsPerfect)
            {
                if (Time.time - activateTime > coreController.def.perfectDuration)
                {
                    IsPerfect = false;
                }
            }
        }
    }

    public void End()
    {
        EndedPerfect = IsPerfect;
        IsEnded = true;
    }

    public void OnRelease()
    {
        
    }

    public void OnReset()
    {
        EndedPerfect = false;
        IsEnded = false;
        // Looked up on every reset, so a reused pooled instance finds the controller above its
        // current parent.
        coreController = GetComponentInParent<CoreGameController>();
        activateTime = -1;
        // Starts as perfect, so a grab made before the window opens still counts as perfect.
        IsPerfect = true;
    }

    public float GetPerfectTimer()
    {
        if (activateTime == -1)
        {
            return 1.0f;
        }
        
        if (IsPerfect == false)
        {
            return 0;
        }
        
        // Fraction of the window left; for example, perfectDuration 2 with 0.5 s elapsed gives
        // 0.75.
        return 1.0f - (Time.time - activateTime) / coreController.def.perfectDuration;
    }
}
