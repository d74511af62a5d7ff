/*
 * Moves a player across a tile grid in time with a beat. Arrow keys and Space queue a direction
 * and a jump. Once per beat, after 40% of the beat has passed, ExecuteInput probes nearby tiles
 * with raycasts and either starts a scripted roll or hands the body to physics as a fall.
 * StartAnimating stores a pivot, an axis and a step plan, and FixedUpdate plays the roll one
 * rotation step per physics tick. Update also owns the beat clock it shares with GameController,
 * and it reports each keypress's timing error to the ScoreCounter. The state field gates it all:
 * Animating blocks new moves, Dying waits for the body to settle before respawning, and Winning
 * stops Update.
 */
using UnityEngine;

public class PlayerController4 : MonoBehaviour {
    [Range(-1,1)]
    public float offset;

    /// <summary>
    /// Update overwrites this every frame with 0.6 of the current beat length, rounded to a tenth,
    /// so the inspector value only lasts until the first frame. It is the length in seconds of one
    /// move animation.
    /// </summary>
    [Range(.1f,1)]
    public float moveSpeed=.2f;
    /// <summary>
    /// Upward impulse given on reaching a WinPoint. It is applied below and behind the centre, so
    /// the body spins as it launches.
    /// </summary>
    [Range(1,50)]
    public float shootingPower=15;

    /// <summary>
    /// Found by tag in Start. It supplies tileSize, the beat timing values and lastBeatTime, and
    /// Update also writes lastBeatTime back.
    /// </summary>
    private GameController gameController;
    private Vector3 gridOffset;                 //Offsets the position calulation so that the player is centered on the tiles.

    private PlayerState state;                 //Represents the player state
    private Vector3 animationPoint;             //Point that the player should rotate around during the move animation
    private Vector3 animationAxis;              //Axis that the player should rotate around during the move animation
    private float animationRotStepSize;         //The amount of rotation that should roughly occur each animation step.
    private int animationRotCurrentSteps;       //Tracks the amount of animation steps performed.
    private int animationRotStepCount;          //Tracks amount of animation steps that should actually be performed.

    /// <summary>
    /// The horizontal part is never cleared after a move, so the player keeps rolling in the last
    /// chosen direction every beat. StartAnimating clears only the jump bit, and a respawn zeroes
    /// the whole vector.
    /// </summary>
    private Vector3 currentInput;               //The current input direction for the forwards of the player.
    /// <summary>
    /// Holds either zero or one of the four horizontal unit axes. When it is zero, ExecuteInput
    /// does nothing.
    /// </summary>
    private Vector3 currentDirection;           //The current forwards direction for the player

    private Rigidbody rigidbody;                //Cached reference to the rigidbody on the player.
    private CapsuleCollider collider;

    private Vector3 startingPosition;           //The position that the player should respawn at.
    public AudioSource falling;
    private bool dyingTimerStarted;             //Whether the dying timer has started or not
    private float dyingTimeStarted;             //When the dying timer started
    private float dyingTimer;                   //The time accumulated after the dying timer started.
    private Animator animator;

    int fixedtimes=0;
    int prevfixedtimes=0;

    /// <summary>
    /// StartAnimating sets this and the beat rollover clears it, so at most one move can start per
    /// beat.
    /// </summary>
    bool hasAnimatedDuringBeat=false;

    /// <summary>
    /// Update tells this to pulse each time it advances the beat.
    /// </summary>
    public Beater beatIndicator;
    /// <summary>
    /// Receives, for each keypress, the distance in seconds to the nearest beat.
    /// </summary>
    public ScoreCounter scoreCounter;

	void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Snaps the spawn point to the nearest multiple of tileSize on each axis. For example,
        // with tileSize 1 an x of 2.3 rounds to 2, so gridOffset.x is -0.3.
        Vector3 current = transform.position;
        Vector3 rounded = new Vector3(
            Mathf.Round(current.x/gameController.tileSize)*gameController.tileSize,
            Mathf.Round(current.y/gameController.tileSize)*gameController.tileSize,
            Mathf.Round(current.z/gameController.tileSize)*gameController.tileSize
            );
        gridOffset = rounded - current;

        transform.position = rounded - gridOffset;

        state = PlayerState.WaitingForInput;
        currentInput = Vector3.zero;
        currentDirection = Vector3.zero;

        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<CapsuleCollider>();
        rigidbody.isKinematic = true;                   //disable the rigidbody off the start
        // The collider stays off while movement is scripted. It is only switched on, together with
        // the dynamic rigidbody, for a fall or a win.
        collider.enabled = false;

        animator = GetComponentInChildren<Animator>(); //This takes the animator from the Character Component

        // First respawn point. Checkpoints found in Update replace it.
        startingPosition = transform.position;
	}

	void Update () {

        // Once the player is winning, the launch plays out on its own and nothing below runs,
        // including the beat rollover at the end.
        if (state == PlayerState.Winning) { 
            return;
        }

       if(Input.GetKeyDown(KeyCode.B)) {
            animator.SetTrigger("Bop");
        }

        // Seconds into the current beat, measured on the GameController's clock rather than
        // Time.time.
        float timeSince = gameController.currentTime - gameController.lastBeatTime;

        // Beat length in seconds for the current pitch. The 40% move window, the scoring and the
        // rollover all scale with it.
        float beatSpeed = gameController.beatSpeeds[gameController.currentPitchIndex];
        Debug.Log(timeSince);
        // Ties move duration to the beat. For example, a 0.8 s beat gives 0.48, which rounds to
        // the nearest tenth as 0.5 s per move.
        moveSpeed = beatSpeed * 0.6f;
        moveSpeed = Mathf.Round(moveSpeed / 0.1f) * 0.1f;

        //Checkpoint/Winning check
        RaycastHit hit;
        // Casts downward from 1.5 tiles above the player for 0.6 units. With tileSize 1 it only
        // finds something between 1.5 and 0.9 units above the player, which is roughly the cell
        // overhead.
        if (Physics.Raycast(new Ray(transform.position + Vector3.up*gameController.tileSize*1.5f, Vector3.down), out hit, 0.6f)) {
            if(hit.collider.tag == "Checkpoint") {
                hit.collider.GetComponent<Checkpoint>().SpawnParticles();

                // Sets the respawn point one tile beneath the checkpoint object. This runs on
                // every frame the player stands under it.
                startingPosition = hit.transform.position + Vector3.down*gameController.tileSize;
            } else if (hit.collider.tag == "WinPoint") {
                hit.collider.GetComponent<WinPoint>().SpawnParticles();

                // Switching to Winning here makes every later frame return at the top of Update.
                state = PlayerState.Winning;

                rigidbody.isKinematic = false;
                collider.enabled = true;

                // The impulse acts half a unit below and 1.5 units behind the centre along the
                // current direction, which lifts the body and spins it. With a zero direction the
                // point is just below the centre.
                rigidbody.AddForceAtPosition(new Vector3(0, shootingPower, 0), transform.position  + Vector3.down*0.5f + -currentDirection*1.5f, ForceMode.Impulse);
            }
        }

        //If the player is in the default state where they're controllable
        if (state != PlayerState.Dying) {

            // Keys map to fixed world axes: Left is -z, Right is +z, Up is -x and Down is +x. If
            // several arrows go down in one frame, the later check wins.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
                currentInput = Vector3.back;
            if (Input.GetKeyDown(KeyCode.RightArrow))
                currentInput = Vector3.forward;
            if (Input.GetKeyDown(KeyCode.UpArrow))
                currentInput = Vector3.left;
            if (Input.GetKeyDown(KeyCode.DownArrow))
                currentInput = Vector3.right;
            // Space adds a vertical part to whatever direction is held, and the next ExecuteInput
            // treats that as a jump. A second press before the move only raises y to 2, which is
            // still a jump.
            if (Input.GetKeyDown(KeyCode.Space))
                currentInput += Vector3.up;
            // Every press is scored, even while a roll is playing or after this beat's move is
            // used. The fault is the distance to the nearer beat; for example, with a 0.5 s beat,
            // a press 0.4 s in gives min(0.4, 0.1) = 0.1.
            if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Space))
                scoreCounter.Input(Mathf.Min(timeSince, beatSpeed - timeSince));

            //This line determines if the player will perform the current action during the update.
            //It only executes when the timeSince the last beat > beatSpeed * 0.4 and the player is not animating.
            if (timeSince > beatSpeed*0.4f && state != PlayerState.Animating && !hasAnimatedDuringBeat) {
                // ExecuteInput is called on every frame of the window until a move actually
                // starts, because only StartAnimating sets hasAnimatedDuringBeat. A fall instead
                // sets Dying, which closes the window.
                ExecuteInput();
                }
        }

        //Handles the timer for when the player is dying
        switch (state) {
            // Dying has two phases. First wait until at least 1.5 s after the fall and until the
            // body is almost still, then count one more second before respawning.
            case PlayerState.Dying:
                if (!dyingTimerStarted) {

                    //If the position of the player is idle
                    if ((Time.time-dyingTimeStarted) > 1.5f && rigidbody.velocity.sqrMagnitude <=0.01f && rigidbody.angularVelocity.sqrMagnitude <= 0.01f) {
                        // Squared speeds of 0.01 or less mean under 0.1 units per second linear
                        // and under 0.1 rad/s angular.
                        dyingTimerStarted = true;
                        dyingTimer = 0;
                    }

                }
                else {
                    // Time only accumulates after the body has settled. While it keeps moving, the
                    // respawn is put off.
                    dyingTimer += Time.deltaTime;

                    if (dyingTimer >= 1f) {
                        dyingTimerStarted = false;

                        // Matches the DeathZone reset in OnTriggerEnter: back at the respawn
                        // point, upright, no queued direction, and kinematic scripted movement
                        // again.
                        transform.position = startingPosition;
                        transform.localRotation = Quaternion.identity;
                        currentDirection = Vector3.zero;
                        currentInput = Vector3.zero;
                        rigidbody.isKinematic = true;
                        collider.enabled = false;
                        state = PlayerState.WaitingForInput;
                    }
                }
                break;
        }

        //Only lets player do certain actions on every beat
        if (timeSince >= beatSpeed) {
            // The next beat is measured from this frame, so the lateness of the frame that noticed
            // the rollover is not carried forward.
            gameController.lastBeatTime = gameController.currentTime;
            hasAnimatedDuringBeat = false;
            beatIndicator.Beat();
        }
    }

    // This function is only executed during a physics frame, it handles animating the player.
    public void FixedUpdate () {
        // Advances a move by exactly one rotation step per physics tick, so a move of N steps
        // takes N times fixedDeltaTime seconds, whatever the render frame rate.
        switch (state) {
            //Will only animate the player if the state is set
            case PlayerState.Animating:
                animationRotCurrentSteps += 1;
                 // RotateAround carries the position along an arc about the pivot and turns the
                 // model by the same angle.
                 transform.RotateAround(animationPoint, animationAxis, animationRotStepSize);

                //If the character is halfway through the animation, rotate them back the entire amount to realign.
                //(This is done due to how the gimble lock works.)
                if (animationRotCurrentSteps == (animationRotStepCount / 2)) {
                    // The halfway point uses integer division. For example, 25 steps of 7.2° reset
                    // at step 12 by -180°. Because both turns use the same axis, the model keeps
                    // its starting orientation while its position follows the full arc. With a
                    // step count of 1 the halfway value is 0, which is never reached.
                    transform.Rotate(animationAxis, -(animationRotStepSize * animationRotStepCount));
                }


                //Once all the steps have been performed, the player waits for input again
                if(animationRotCurrentSteps >= animationRotStepCount) {
                    // Update may start the next move in a later beat once the state is back to
                    // WaitingForInput.
                    state = PlayerState.WaitingForInput;
                }
                break;
        }
    }

    void OnTriggerEnter (Collider coll) {
        // A DeathZone respawns the player at once and skips the Dying timers.
        if(coll.tag == "DeathZone") {
            transform.position = startingPosition;
            transform.localRotation = Quaternion.identity;
            currentDirection = Vector3.zero;
            currentInput = Vector3.zero;
            rigidbody.isKinematic = true;
            collider.enabled = false;
            state = PlayerState.WaitingForInput;
        }
    }

    //This function sets a flag on the character to animate when the user currently inputs something
    void StartAnimating (float stepSize, int stepCount, Vector3 point, Vector3 axis) {
        // stepSize times stepCount is the total arc: 180° to roll over an edge, climb or leap, and
        // 90° for a flat roll or some jumps. FixedUpdate reads these fields.
        animationRotCurrentSteps = 0;
        animationRotStepSize = stepSize;
        animationRotStepCount = stepCount;
        animationPoint = point;
        animationAxis = axis;

        state = PlayerState.Animating;

        // Clearing only y uses up the jump but keeps the horizontal direction for later beats.
        currentInput.y = 0;

        animator.SetTrigger("Bop");

        hasAnimatedDuringBeat = true;
    }

    bool IsTouchingTiles (float rayLength) {

        Vector3 tempDirection;

        // Same probe from the player's own position, with the hit direction thrown away.
        return IsTouchingTiles(rayLength, out tempDirection);
    }

    bool IsTouchingTiles (float rayLength, out Vector3 direction) {

        // Casts up to rayLength along the six world axes in a fixed order: left, right, down, up,
        // forward, back. It returns true with the first direction that hits any collider, or false
        // with a zero direction if none do.
        Ray ray = new Ray(transform.position, Vector3.left);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.left;
            return true;
        }

        ray = new Ray(transform.position, Vector3.right);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.right;
            return true;
        }

        ray = new Ray(transform.position, Vector3.down);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.down;
            return true;
        }

        ray = new Ray(transform.position, Vector3.up);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.up;
            return true;
        }

        ray = new Ray(transform.position, Vector3.forward);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.forward;
            return true;
        }

        ray = new Ray(transform.position, Vector3.back);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.back;
            return true;
        }

        direction = Vector3.zero;
        return false;
    }

    bool IsTouchingTiles (Vector3 point, float rayLength) {

        Vector3 tempDirection;

        // Point-based form that ExecuteInput uses to ask whether a cell one or two tiles ahead has
        // any neighbouring tile.
        return IsTouchingTiles(point, rayLength, out tempDirection);
    }

    bool IsTouchingTiles (Vector3 point, float rayLength, out Vector3 direction) {

        // Uses the same six-ray order from an arbitrary point. With rayLength equal to tileSize,
        // it finds any collider within one tile of that point along an axis.
        Ray ray = new Ray(point, Vector3.left);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.left;
            return true;
        }

        ray = new Ray(point, Vector3.right);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.right;
            return true;
        }

        ray = new Ray(point, Vector3.down);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.down;
            return true;
        }

        ray = new Ray(point, Vector3.up);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.up;
            return true;
        }

        ray = new Ray(point, Vector3.forward);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.forward;
            return true;
        }

        ray = new Ray(point, Vector3.back);
        if (Physics.Raycast(ray, rayLength)) {
            direction = Vector3.back;
            return true;
        }

        direction = Vector3.zero;
        return false;
    }

    bool IsTouchingLeft (float rayLength) {

        // Single-axis probe from the player's position. The six variants differ only in the ray
        // direction.
        Ray ray = new Ray(transform.position, Vector3.left);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingRight (float rayLength) {

        Ray ray = new Ray(transform.position, Vector3.right);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingUp (float rayLength) {

        Ray ray = new Ray(transform.position, Vector3.up);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingDown (float rayLength) {

        Ray ray = new Ray(transform.position, Vector3.down);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingForward (float rayLength) {

        Ray ray = new Ray(transform.position, Vector3.forward);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingBack (float rayLength) {

        Ray ray = new Ray(transform.position, Vector3.back);
        return Physics.Raycast(ray, rayLength);
    }

    bool Raycast (Vector3 direction, float rayLength) {

        // Ray from the player's own position, used by ExecuteInput to test whether a tile blocks
        // the cell ahead.
        Ray ray = new Ray(transform.position, direction);
        return Physics.Raycast(ray, rayLength);
    }

    bool Raycast (Vector3 from, Vector3 direction, float rayLength) {

        // Ray from an arbitrary point, used by ExecuteInput to look for ground below a landing
        // cell.
        Ray ray = new Ray(from, direction);
        return Physics.Raycast(ray, rayLength);
    }

    void ExecuteInput() {
        // Calculate whether or not player is jumping or not
        bool playerJumping = false;
        // With no queued input, the last currentDirection is reused, so the player keeps moving. A
        // lone Space press jumps in that earlier direction.
        if (currentInput != Vector3.zero) {
            if (currentInput.y != 0)
                playerJumping = true;

            // x is checked before z, but Update only ever stores one horizontal axis, so at most
            // one branch matches.
            if (currentInput.x == 1)
                currentDirection = new Vector3(1, 0, 0);
            else if (currentInput.x == -1)
                currentDirection = new Vector3(-1, 0, 0);
            else if (currentInput.z == 1)
                currentDirection = new Vector3(0, 0, 1);
            else if (currentInput.z == -1)
                currentDirection = new Vector3(0, 0, -1);
        }

        // Physics ticks per second, for example 50 for a 0.02 s step. Multiplied by moveSpeed it
        // gives the step count, so a 0.5 s move is 25 steps of 180/25 = 7.2°.
        float fixedFPS = 1 / Time.fixedDeltaTime;

        Vector3 forward = currentDirection;
        // A zero direction, as before the first arrow key or after a respawn, makes this call do
        // nothing.
        if (forward != Vector3.zero) {
            // If no tile lies within one tile ahead, the move crosses open space or floor.
            // Otherwise the Straight branch climbs the blocking tile.
            if (!Raycast(forward, gameController.tileSize)) {
                // Turn
                Vector3 rotationAxis = Vector3.zero;
                // The roll axis is the horizontal axis perpendicular to the move. Rotating about
                // it tips the model's top toward the move direction.
                if (forward == Vector3.forward)
                    rotationAxis = Vector3.right;
                if (forward == Vector3.back)
                    rotationAxis = Vector3.left;
                if (forward == Vector3.left)
                    rotationAxis = Vector3.forward;
                if (forward == Vector3.right)
                    rotationAxis = Vector3.back;

                    // A jump inspects the cell two tiles ahead instead of one.
                    float collisionMultiplier = !playerJumping ? 1 : 2;
                // True when no collider lies within one tile of the target cell along any axis.
                if (!IsTouchingTiles(transform.position + forward * gameController.tileSize * collisionMultiplier, gameController.tileSize)) {

                    if (!playerJumping) {
                        // Looks for ground one tile below the level beneath the cell ahead. If
                        // nothing is there the player falls; otherwise a 180° roll about the lower
                        // front edge lands one tile forward and one tile down.
                        if (!Raycast(transform.position + forward * gameController.tileSize + Vector3.down * gameController.tileSize, Vector3.down, gameController.tileSize)) {
                            // Fell
                            state = PlayerState.Dying;
                            
                            // Play Falling Down Audio
                            falling.Play();
                            // Falling hands the player to physics: the rigidbody turns dynamic,
                            // the collider turns on, and the Dying clock starts for Update.
                            rigidbody.isKinematic = false;
                            collider.enabled = true;
                            dyingTimerStarted = false;
                            dyingTimeStarted = Time.time;

                            if(currentDirection == Vector3.right) {
                                // An impulse of magnitude 2 up and forward, applied half a unit
                                // behind the centre, so the body tips over in the move direction.
                                rigidbody.AddForceAtPosition(new Vector3(1,1,0)*2, transform.position + Vector3.left*0.5f, ForceMode.Impulse);
                            } else if(currentDirection == Vector3.left) {
                                rigidbody.AddForceAtPosition(new Vector3(-1,1,0)*2, transform.position + Vector3.right*0.5f, ForceMode.Impulse);
                            } else if (currentDirection == Vector3.forward) {
                                rigidbody.AddForceAtPosition(new Vector3(0,1,1)*2, transform.position + Vector3.back*0.5f, ForceMode.Impulse);
                            } else if (currentDirection == Vector3.back) {
                                rigidbody.AddForceAtPosition(new Vector3(0,1,-1)*2, transform.position + Vector3.forward * 0.5f, ForceMode.Impulse);
                            }
                        }
                        else {
                            // Normal move
                            StartAnimating(180f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + forward * (gameController.tileSize / 2) + Vector3.down * gameController.tileSize / 2, rotationAxis);
                        }
                    }
                    else {
                        if (IsTouchingTiles(transform.position + forward * gameController.tileSize * 2, gameController.tileSize)) {
                            // Two in front; jump up 1
                            StartAnimating(180f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + forward * (gameController.tileSize) + Vector3.down * gameController.tileSize / 2, rotationAxis);
                        }
                        else if (IsTouchingTiles(transform.position + forward * gameController.tileSize * 2 + Vector3.down * gameController.tileSize, gameController.tileSize)) {
                            // One in front; one top front; jump up 2
                            if (!Raycast(transform.position + forward * gameController.tileSize * 2 + Vector3.down * gameController.tileSize, Vector3.down, gameController.tileSize)) {
                                // Fell
                                state = PlayerState.Dying;

                                // Play Falling Down Audio
                                falling.Play();
                                // There is nothing within a tile below the cell two ahead and one
                                // down, so the jump falls with the larger impulse of 4.5.
                                rigidbody.isKinematic = false;
                                collider.enabled = true;
                                dyingTimerStarted = false;
                                dyingTimeStarted = Time.time;
                                
                                if (currentDirection == Vector3.right) {
                                    rigidbody.AddForceAtPosition(new Vector3(1, 1, 0) * 4.5f, transform.position + Vector3.left * 0.5f, ForceMode.Impulse);
                                }
                                else if (currentDirection == Vector3.left) {
                                    rigidbody.AddForceAtPosition(new Vector3(-1, 1, 0) * 4.5f, transform.position + Vector3.right * 0.5f, ForceMode.Impulse);
                                }
                                else if (currentDirection == Vector3.forward) {
                                    rigidbody.AddForceAtPosition(new Vector3(0, 1, 1) * 4.5f, transform.position + Vector3.back * 0.5f, ForceMode.Impulse);
                                }
                                else if (currentDirection == Vector3.back) {
                                    rigidbody.AddForceAtPosition(new Vector3(0, 1, -1) * 4.5f, transform.position + Vector3.forward * 0.5f, ForceMode.Impulse);
                                }
                            }
                            else {
                                // A quarter arc about a pivot 1.5 tiles down and half a tile
                                // ahead, landing two tiles forward and one tile down.
                                StartAnimating(90f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + Vector3.down * gameController.tileSize * (3f / 2) + forward * gameController.tileSize / 2, rotationAxis);
                            }
                        }
                        else {
                            // One in front; jump down 1
                            if (!Raycast(transform.position + forward * gameController.tileSize * 2 + Vector3.down * gameController.tileSize * 2, Vector3.down, gameController.tileSize)) {
                                // Fell
                                state = PlayerState.Dying;

                                // Play Falling Down Audio
                                falling.Play();
                                // There is nothing within a tile below the cell two ahead and two
                                // down, so the jump falls.
                                rigidbody.isKinematic = false;
                                collider.enabled = true;
                                dyingTimerStarted = false;
                                dyingTimeStarted = Time.time;
                                
                                if (currentDirection == Vector3.right) {
                                    rigidbody.AddForceAtPosition(new Vector3(1, 1, 0) * 4.5f, transform.position + Vector3.left * 0.5f, ForceMode.Impulse);
                                }
                                else if (currentDirection == Vector3.left) {
                                    rigidbody.AddForceAtPosition(new Vector3(-1, 1, 0) * 4.5f, transform.position + Vector3.right * 0.5f, ForceMode.Impulse);
                                }
                                else if (currentDirection == Vector3.forward) {
                                    rigidbody.AddForceAtPosition(new Vector3(0, 1, 1) * 4.5f, transform.position + Vector3.back * 0.5f, ForceMode.Impulse);
                                }
                                else if (currentDirection == Vector3.back) {
                                    rigidbody.AddForceAtPosition(new Vector3(0, 1, -1) * 4.5f, transform.position + Vector3.forward * 0.5f, ForceMode.Impulse);
                                }
                            }
                            else {
                                // A quarter arc about a pivot two tiles straight below, landing
                                // two tiles forward and two tiles down.
                                StartAnimating(90f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + Vector3.down * gameController.tileSize * 2, rotationAxis);
                            }
                        }
                    }
                }
                else {
                    if (playerJumping) {
                        // With nothing within two tiles ahead, a 180° arc about the cell ahead
                        // lands two forward at the same height. Otherwise a 90° arc about a pivot
                        // 1.5 ahead and half a tile down lands two forward and one up.
                        if (!Raycast(forward, gameController.tileSize * 2)) {
                            // 1 front; top front; jump 1 up
                            StartAnimating(180f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + forward * gameController.tileSize, rotationAxis);
                        }
                        else {
                            // 1 front; 2 top front; jump 2 up
                            StartAnimating(90f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + forward * gameController.tileSize * (3f / 2) + Vector3.down * gameController.tileSize / 2, rotationAxis);
                        }
                    }
                    else {
                        // Looks for ground under the cell ahead. With none the player falls;
                        // otherwise a 90° roll about the lower front edge lands exactly one tile
                        // forward.
                        if (!Raycast(transform.position + forward * gameController.tileSize, Vector3.down, gameController.tileSize)) {
                            // Fell
                            state = PlayerState.Dying;

                            // Play Falling Down Audio
                            falling.Play();
                            rigidbody.isKinematic = false;
                            collider.enabled = true;
                            dyingTimerStarted = false;
                            dyingTimeStarted = Time.time;
                            
                            if (currentDirection == Vector3.right) {
                                rigidbody.AddForceAtPosition(new Vector3(1, 1, 0) * 2, transform.position + Vector3.left * 0.5f, ForceMode.Impulse);
                            }
                            else if (currentDirection == Vector3.left) {
                                rigidbody.AddForceAtPosition(new Vector3(-1, 1, 0) * 2, transform.position + Vector3.right * 0.5f, ForceMode.Impulse);
                            }
                            else if (currentDirection == Vector3.forward) {
                                rigidbody.AddForceAtPosition(new Vector3(0, 1, 1) * 2, transform.position + Vector3.back * 0.5f, ForceMode.Impulse);
                            }
                            else if (currentDirection == Vector3.back) {
                                rigidbody.AddForceAtPosition(new Vector3(0, 1, -1) * 2, transform.position + Vector3.forward * 0.5f, ForceMode.Impulse);
                            }
                        }
                        else {
                            // Normal move
                            StartAnimating(90f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + forward * (gameController.tileSize / 2) + Vector3.down*gameController.tileSize/2, rotationAxis);
                        }
                    }
                }

            } else {
                // Straight
                Vector3 rotationAxis = Vector3.zero;
                if (forward == Vector3.forward)
                    rotationAxis = Vector3.right;
                if (forward == Vector3.back)
                    rotationAxis = Vector3.left;
                if (forward == Vector3.left)
                    rotationAxis = Vector3.forward;
                if (forward == Vector3.right)
                    rotationAxis = Vector3.back;

                    // A tile blocks the way ahead, so a 180° arc about the upper front edge lifts
                    // the player one tile forward and one up onto it. Jumping makes no difference
                    // here.
                    StartAnimating(180f / (fixedFPS * moveSpeed), (int)(fixedFPS * moveSpeed), transform.position + forward * (gameController.tileSize / 2) + Vector3.up * gameController.tileSize / 2,
                    rotationAxis
                    );
                
            }
        }

    }
}
