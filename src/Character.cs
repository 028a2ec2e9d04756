/*
 * The player character. It hangs on grab areas and is launched by drag input. Grab areas entered
 * by trigger are collected, and the one with the highest priority is the candidate. TryGrab holds
 * it kinematically, damages it and scores it. While hanging, SetDirection previews a drag and
 * TryJump validates it; ForceJump then releases with an impulse opposite the drag. Each frame it
 * measures velocity, eases toward the hold, animates the visual container and updates fire
 * effects. After death, updates, triggers and grabs stop.
 */
using System.Collections.Generic;
using System.Linq;
using OHM.UnityToolkit;
using UnityEngine;
using UnityEngine.Events;

public class Character : MonoBehaviour {
    [SerializeField]
    private Rigidbody body;
    [SerializeField] 
    private Animator animator;
    [SerializeField]
    private Sight sight;
    [SerializeField]
    private Transform characCont;
    [SerializeField]
    private float characDirDelta;
    [SerializeField]
    private float characDirSpeed;
    [SerializeField]
    private Transform gripZone;
    [SerializeField]
    private float minDragLen;
    [Space]
    [SerializeField]
    private bool autoGrab;
    [SerializeField] 
    private bool alignOnGrabbed;
    [SerializeField]
    private float jumpForce;
    [SerializeField]
    private float keepVelocityRatio;
    [SerializeField]
    private int grabDamage;
    [SerializeField]
    private float spring;
    [SerializeField]
    private float springDamper;
    [SerializeField]
    public Scorer scorer;
    [SerializeField]
    private FX bounceFx;

    [Header("Fire")]
    [SerializeField]
    private ParticleSystem fireFx;

    [SerializeField]
    private GameObject fireObj;

    [SerializeField] private Renderer characRenderer;

    [SerializeField]
    private Material defaultMat;
    [SerializeField]
    private Material fireMat;
    

    /// <summary>
    /// Grab areas currently overlapped and grabbable when entered.
    /// </summary>
    private HashSet<GrabArea> currentGrabables = new HashSet<GrabArea>();
    /// <summary>
    /// Highest-priority entry of currentGrabables, or null.
    /// </summary>
    private GrabArea currentGrabable;
    /// <summary>
    /// Last hold grabbed. It is cleared once the character leaves that area, so autoGrab does not
    /// re-catch a hold just jumped from.
    /// </summary>
    private GrabArea previousGrabbed;
    /// <summary>
    /// Hold being hung on; null while flying.
    /// </summary>
    private GrabArea currentGrabbed;
    /// <summary>
    /// True while hanging on an ordinary hold; only then are drag previews and jumps accepted.
    /// </summary>
    private bool idle = true;
    private bool dead;

    private Joint currentGrabJoint;
    /// <summary>
    /// Offset from the hold at the moment of grabbing, used by UpdateGrabDelta to ease the
    /// character in.
    /// </summary>
    private Vector3 initialGrabDir;
    private float initialGrabDist;
    private float grabTime;

    private bool fullyGrabbed;
    
    [HideInInspector]
    public UnityEvent onDie;
    [HideInInspector]
    public UnityEvent onGrab;

    private Vector3 lastPos;
    /// <summary>
    /// Measured each frame in Update and reused by Release as the launch's base velocity.
    /// </summary>
    private Vector3 velocity;
    
    public TileHandler TileHandler { get; private set; }
    public bool Alive => !dead;

    public void Start() {
        currentGrabables.Clear();
        TileHandler = ComponentsUtils.GetRequiredComponent<TileHandler>(this);
    }

    public void Setup(CoreGameDef def) {
        // A pooled character comes back from its last run: alive, holding nothing, and free to
        // grab again the hold it last held.
        dead = false;
        currentGrabbed = null;
        previousGrabbed = null;
        scorer.Reset(def);
        // Also hides the sight and recentres the visual container.
        SetInvalidDirection();
    }

    
    public bool TryJump(Vector2 direction) {
        if (idle && IsValidDirection(direction)) {
            ForceJump(direction);
            return true;
        }
        // A refused jump also clears the aim preview.
        SetInvalidDirection();
        return false;
    }

    public void ForceJump(Vector2 direction) {
        // The launch goes against the drag: a drag of (0, -3) pushes with (0, jumpForce).
        var dir = -direction.normalized * jumpForce;
        Release(dir);
        body.AddForce(dir, ForceMode.Impulse);
    }

    public void TryGrab() {
        // Does nothing while already holding something; a Release must come first.
        if (currentGrabable != null && !dead) {
            if (currentGrabbed == null) {
                var grabVector = transform.position - currentGrabable.transform.position;
                initialGrabDir = grabVector.normalized;
                initialGrabDist = grabVector.magnitude;
                grabTime = Time.time;
                fullyGrabbed = false;

                // Kinematic while holding, so physics no longer moves the body; UpdateGrabDelta
                // moves it instead.
                body.isKinematic = true;
                body.velocity = Vector3.zero;
                // The grip zone is off while hanging and switched back on by Release.
                gripZone.gameObject.SetActive(false);
                currentGrabable.grabObj.Grab(transform.position);
                currentGrabbed = currentGrabable;
                previousGrabbed = currentGrabbed;

                var health = currentGrabable.grabObj.GetComponent<Health>();
                if (health) {
                    health.TakeDamage(grabDamage);
                }

                // An AutoRebounce hold leaves idle false, so the player cannot aim; OnGrabEnded
                // launches the character instead.
                idle = currentGrabbed.grabObj.GetComponent<AutoRebounce>() == null;
                if (idle) {
                    animator.SetBool("Jump", false);
                }

                var grabTimer = currentGrabbed.grabObj.GetComponent<GrabTimer>();
                // A perfect grab needs a GrabTimer that reports IsPerfect; every other grab scores
                // as simple.
                if (grabTimer != null && grabTimer.IsPerfect) {
                    scorer.ScorePerfectGrab(currentGrabbed.grabObj.transform);
                } else {
                    scorer.ScoreSimpleGrab(currentGrabbed.grabObj.transform);
                }

                SetNewVisualTarget(0, Vector2.zero);

                onGrab.Invoke();
            }
        }
    }

    private void CreateGrabJoint(GrabArea grabbed) {
        // Spring joint anchored at the character's origin. With a grab body it is tied to that
        // body with the configured spring and damper; otherwise only the connected anchor is set.
        var joint = gameObject.AddComponent<SpringJoint>();
        currentGrabJoint = joint;
        joint.axis = new Vector3(0, 0, 1);
        joint.anchor = Vector3.zero;
        joint.autoConfigureConnectedAnchor = false;
        if (grabbed.grabBody != null) {
            joint.connectedBody = grabbed.grabBody;
            joint.connectedAnchor = Vector3.zero;
            joint.spring = spring;
            joint.damper = springDamper;
        } else {
            joint.connectedAnchor = Vector3.zero;
        }
    }

    public void Release(Vector3 direction) {
        if (currentGrabJoint != null) {
            Destroy(currentGrabJoint);
        }

        // Dynamic first: a kinematic body ignores the velocity it is given.
        body.isKinematic = false;
        // Keeps a fraction of the last measured velocity; ForceJump then adds its impulse on top.
        body.velocity = velocity * keepVelocityRatio;

        idle = false;
        sight.SetInvalid();
        if (currentGrabbed != null) {
            currentGrabbed.grabObj.Release(direction);
            currentGrabbed = null;
        }
        gripZone.gameObject.SetActive(true);
        // Forgets every overlapped area, so a hold still overlapped is not a candidate until it is
        // entered again.
        currentGrabables.Clear();
        UpdateCurrentGrabable();
        animator.SetBool("Jump", true);
        animator.SetBool("Impulse", false);
        
        SetNewVisualTarget(0, -direction.normalized);
    }

    public void SetInvalidDirection() {
        sight.SetInvalid();
        animator.SetBool("Impulse", false);
        characCont.transform.up = Vector2.up;
        characCont.transform.localPosition = Vector2.zero;
        SetNewVisualTarget(0, Vector2.zero);
    }

    private void SetValidDirection(Vector2 direction, float ratio) {
        var n = direction.normalized;
        sight.SetValidDir(n, ratio);
        sight.gameObject.SetActive(true);
        animator.SetBool("Impulse", true);
        
        SetNewVisualTarget(characDirDelta * ratio, n);
    }
    
    public void SetDirection(Vector2 direction) {
        if (dead) return;
        if (idle) {
            if (!IsValidDirectionAngle(direction)) {
                SetInvalidDirection();
            } else {
                // The ratio runs 0 to 1 and scales the sight and the visual lean, even for drags
                // too short to jump.
                var ratio = GetDirectionLengthRatio(direction);
                SetValidDirection(direction, ratio);
            }
        }
    }

    private bool IsValidDirectionAngle(Vector2 direction) {
        // The drag must point down and lie more than 22.5° below horizontal. For (1, -0.2),
        // asin(-0.196) is about -0.197 rad, inside π/8, so it is refused.
        return direction.y < 0 && Mathf.Abs(Mathf.Asin(direction.normalized.y)) > Mathf.PI / 8.0f;
    }

    private float GetDirectionLengthRatio(Vector2 direction) {
        // A drag of half minDragLen gives 0.5; any drag at least minDragLen long gives 1.
        return Mathf.Clamp01(direction.magnitude / minDragLen);
    }

    private bool IsValidDirectionLength(float ratio) {
        return ratio >= 1f;
    }

    private bool IsValidDirection(Vector2 direction) {
        var ratio = GetDirectionLengthRatio(direction);
        return IsValidDirectionAngle(direction) && IsValidDirectionLength(ratio);
    }
    
    private void UpdateCurrentGrabable() {
        if (currentGrabables.Count > 0) {
            var l = currentGrabables.ToList();
            // Sorts by descending priority: priorities 1, 3 and 2 pick 3. Equal priorities have no
            // set order.
            l.Sort((g1, g2) => { return g2.priority.CompareTo(g1.priority);});
            currentGrabable = l[0];
        } else {
            currentGrabable = null;
        }
    }

    public void OnTriggerEnter(Collider other) {
        if (dead) return;
        var grab = other.GetComponent<GrabArea>();
        // Grabbability is checked only on entry; an area that turns grabbable later is not added
        // until it is entered again.
        if (grab && grab.grabObj.CanGrab() && !currentGrabables.Contains(grab)) {
            currentGrabables.Add(grab);
            UpdateCurrentGrabable();
        }
    }

    public void TriggerDeath() {
        if (dead) return;
        Die();
    }

    public void OnTriggerExit(Collider other) {
        if (dead) return;
        var grab = other.GetComponent<GrabArea>();
        if (grab) {
            if (currentGrabables.Contains(grab)) {
                currentGrabables.Remove(grab);
            }
            if (previousGrabbed == grab) {
                previousGrabbed = null;
            }
            
            UpdateCurrentGrabable();
        }
    }

    private void Die() {
        dead = true;
        onDie.Invoke();
        // Gravity is turned on so the dead character falls.
        body.useGravity = true;
    }

    private bool CanGrab() {
        return currentGrabable != null;
    }

    public void FixedUpdate() {
        if (dead) return;
        // Auto-grabs only a hold other than the one just left; TryGrab still refuses while
        // something is held.
        if (autoGrab && CanGrab() && currentGrabable != previousGrabbed) {
            TryGrab();
        }
    }

    public void Update() {
        if (dead) return;

        // Frame displacement over time: 0.5 units in 0.02 s gives 25 units per second.
        velocity = (transform.position - lastPos) / Time.deltaTime;
        lastPos = transform.position;
        
        UpdateGrabDelta();
        UpdateVisual();

        UpdateFire();
    }

    private void UpdateFire() {
        var onFire = scorer.OnFire;
        if (fireObj != null) {
            // The flame object shows only while on fire and hanging idle.
            fireObj.SetActive(onFire && idle);
        }
        
        // The particles are started or stopped only when the fire state and the playing state
        // disagree, so a running effect is not restarted every frame.
        if (onFire && fireFx.isStopped) {
            fireFx.Play();
        } else if (!onFire && fireFx.isPlaying) {
            fireFx.Stop();
        }

        characRenderer.sharedMaterial = onFire ? fireMat : defaultMat;
    }

    private void UpdateGrabDelta() {
        if (alignOnGrabbed) {
            if (currentGrabbed != null) {
                // Progress through the hold's spring time. The character sits at the start
                // distance times the curve value: a distance of 2 and a curve value of 0.5 give 1
                // unit from the hold.
                var ratio = (Time.time - grabTime) / currentGrabbed.grabObj.grabSpringDuration;

                var dist = initialGrabDist * currentGrabbed.grabObj.grabSpringCurve.Evaluate(ratio);
                var pos = dist * initialGrabDir;
                transform.position = currentGrabbed.transform.position + pos;

                // Once progress passes 1, OnGrabEnded handles any automatic rebound.
                if (!fullyGrabbed && ratio > 1f) {
                    OnGrabEnded();
                }
            }
        }
    }

    private void OnGrabEnded() {
        if (currentGrabbed.grabObj.GetComponent<AutoRebounce>()) {
            Vector3 dir = currentGrabbed.transform.right;
            // ForceJump negates its input, so a hold with positive world x scale launches along
            // its right axis, and a mirrored hold launches along the opposite way.
            if (currentGrabbed.grabObj.transform.lossyScale.x > 0) {
                dir = -dir;
            }
            ForceJump(dir);
        }
    }

    private void SetNewVisualTarget(float newDelta, Vector2 dir) {
        SetNextDelta(newDelta);
        SetNewTargetDir(dir);
    }

    private void SetNextDelta(float newDelta) {
        // The blend restarts from the current value only when the target changes; repeating the
        // same target keeps the blend going.
        if (newDelta != targetVisualDelta) {
            prevVisualDelta = currentVisualDelta;
            targetVisualDelta = newDelta;
            deltaUpdateAdvance = 0;
        }
    }

    private Vector2 lastTargetDir = Vector2.zero;
    private float dirUpdateAdvance = 0;
    private Quaternion currentVisualDir = Quaternion.identity;
    private Quaternion prevVisualDir = Quaternion.identity;
    private Quaternion targetVisualDir = Quaternion.identity;
    private void SetNewTargetDir(Vector2 dir) {
        if (lastTargetDir != dir) {
            lastTargetDir = dir;    
            var targetRot = Quaternion.LookRotation(dir, Vector3.forward);
            prevVisualDir = currentVisualDir;
            targetVisualDir = targetRot;
            dirUpdateAdvance = 0;
        }
    }

    private float currentVisualDelta, prevVisualDelta, targetVisualDelta, deltaUpdateAdvance;
    
    private void UpdateVisual() {
        // Each blend advances by deltaTime × characDirSpeed, capped at 1: with a speed of 4 at 60
        // fps it takes 15 frames.
        deltaUpdateAdvance = Mathf.Clamp01(deltaUpdateAdvance + Time.deltaTime * characDirSpeed);
        currentVisualDelta = Mathf.Lerp(prevVisualDelta, targetVisualDelta, deltaUpdateAdvance);
        
        dirUpdateAdvance = Mathf.Clamp01(dirUpdateAdvance + Time.deltaTime * characDirSpeed);
        if (targetVisualDir != prevVisualDir) {
            currentVisualDir = Quaternion.Lerp(prevVisualDir, targetVisualDir, dirUpdateAdvance);
        }

        // The container faces along the blended direction, tilts in z as that direction turns away
        // from sideways, and is pushed back along it by the blended offset.
        var forward = currentVisualDir * Vector3.back; 
        var up = -forward;
        up.z = 1 - Mathf.Abs(forward.x);
        
        characCont.transform.forward = up;
        characCont.transform.localPosition = -forward * (currentVisualDelta);
    }

    private void OnCollisionEnter(Collision collision) {
        var border = collision.gameObject.GetComponent<Border>();
        if (border != null) {
            // A bounce off a Border plays the effect at the first contact point, turned so its
            // right axis follows the sign of the border's xRatio.
            var fx = bounceFx.PlayInstance(transform, transform.parent);

            if (collision.contacts.Length > 0) {
                fx.transform.position = collision.contacts[0].point;
                fx.transform.right = Vector3.right * border.xRatio;
            }
        }
    }
}
