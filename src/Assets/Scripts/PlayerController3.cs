/*
 * Moves the object in tile steps by tipping it over a pivot rather than sliding it. Update reads
 * one arrow key press while the state is WaitingForInput. It uses raycasts against colliders to
 * pick a pivot point, an axis and a total turn of 90 or 180 degrees, and hands them to
 * StartAnimating, which switches the state to Animating. FixedUpdate then turns the transform
 * around that pivot by an equal slice on each physics step and sets the state back once the step
 * count is reached, so no new move is read until the current one finishes. Holding Space lets a
 * move cover two tiles.
 */
using UnityEngine;

public class PlayerController3 : MonoBehaviour
{
    private GameController gameController;
    private Vector3 gridOffset;
    /// <summary>
    /// Update reads input only in WaitingForInput and FixedUpdate rotates only in Animating, so
    /// this field keeps input handling and turning from running at the same time.
    /// </summary>
    private PlayerState state;
    /// <summary>
    /// Pivot of the current move in world space; RotateAround turns the position as well as the
    /// rotation around it, so where this point sits decides where the move ends.
    /// </summary>
    private Vector3 animationPoint;
    private Vector3 animationAxis;
    /// <summary>
    /// Degrees turned on each FixedUpdate; multiplied by animationRotStepCount it gives the whole
    /// turn of 90 or 180 degrees.
    /// </summary>
    private float animationRotStepSize;
    private int animationRotCurrentSteps;
    private int animationRotStepCount;

    /// <summary>
    /// (int)(50 * moveSpeed) is the number of physics steps per move: 0.2 gives 10, so at Unity's
    /// default 0.02 s fixed step a move lasts 0.2 s. The lower bound keeps that count at 2 or more,
    /// so Update never divides an angle by zero.
    /// </summary>
    [Range(0.05f, 1.5f)] // (1/speed) * 90 = movement speed in degrees
    public float moveSpeed = 0.2f; // Movement speed (0.2f = 450 degrees per second)

    // Start is called when PlayerController3 is initialized.
    void Start()
    {
        // Find GameController and retrieve its tile size.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Calculate a grid offset so we can keep the player aligned to the grid.
        Vector3 oldPos = transform.position;
        Vector3 gridPos = new Vector3(
            Mathf.Round(oldPos.x / gameController.tileSize) * gameController.tileSize,
            Mathf.Round(oldPos.y / gameController.tileSize) * gameController.tileSize,
            Mathf.Round(oldPos.z / gameController.tileSize) * gameController.tileSize
            );

        gridOffset = gridPos - transform.position;
        transform.position = gridPos - gridOffset;

        // Set the initial PlayerState to WaitingForInput.
        state = PlayerState.WaitingForInput;
    }

    // Update is called once per frame.
    void Update()
    {
        // Switch PlayerState
        switch (state)
        {
            // WaitingForInput
            case PlayerState.WaitingForInput:
                // GetKeyDown is true only on the frame a key goes down, so holding a key does not
                // repeat moves.
                Vector3 inputDirection = Vector3.zero; // Set to None.

                // Detect if sprint button is held.
                bool isSprintActive = Input.GetKey(KeyCode.Space);

                // Decide which way to move based on which key is pressed.
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // Keys map to world axes, not to the camera or the player's facing: Left and
                    // Right move along z, Up and Down along x. If several go down in one frame the
                    // later checks win, so Down overrides Up, Right and Left.
                    inputDirection = Vector3.back;
                }

                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    inputDirection = Vector3.forward;
                }

                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    inputDirection = Vector3.left;
                }

                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    inputDirection = Vector3.right;
                }

                // If a move was inputted.
                if (inputDirection != Vector3.zero)
                {
                    // If there is no wall ahead of player
                    if (!Raycast(inputDirection, gameController.tileSize)) {

                        // Set rotation axis
                        Vector3 rotationAxis = Vector3.zero;

                        // The axis is horizontal and at right angles to inputDirection, so a
                        // positive turn carries a point above the pivot toward inputDirection; for
                        // forward, Vector3.right does this under Unity's left-handed rotation.
                        if (inputDirection == Vector3.forward) { rotationAxis = Vector3.right; }
                        if (inputDirection == Vector3.back) { rotationAxis = Vector3.left; }
                        if (inputDirection == Vector3.left) { rotationAxis = Vector3.forward; }
                        if (inputDirection == Vector3.right) { rotationAxis = Vector3.back; }

                        // for each unit the player moves on the level (set to 2 for sprinting / 1 for walking)
                        float tileMultiplier = (isSprintActive) ? 2 : 1;

                        // If the player will NOT be touching any walls after this move
                        if (!IsTouchingTiles(transform.position + (inputDirection * gameController.tileSize * tileMultiplier), gameController.tileSize))
                        {
                            if (!isSprintActive)
                            {
                                // The destination has no collider within one tile in any
                                // direction, so the player wraps around the edge it stands on.
                                // With tileSize 1 and inputDirection forward, 180 degrees around
                                // (0,-0.5,0.5) take position (0,0,0) to (0,-1,1), one tile ahead
                                // and one below.
                                StartAnimating((180f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), (transform.position + (inputDirection * (gameController.tileSize / 2)) + Vector3.down * gameController.tileSize / 2), rotationAxis);
                            }
                            else
                            {
                                if (IsTouchingTiles(transform.position + (inputDirection * gameController.tileSize * 2), gameController.tileSize))
                                {
                                    StartAnimating((180f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), (transform.position + (inputDirection * gameController.tileSize) + Vector3.down * gameController.tileSize / 2), rotationAxis);
                                }
                                else if (!IsTouchingTiles(transform.position + (inputDirection * gameController.tileSize * 2) + Vector3.down * gameController.tileSize, gameController.tileSize))
                                {
                                    // Same setup: 90 degrees around (0,-2,0) take (0,0,0) to
                                    // (0,-2,2).
                                    StartAnimating((90f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), transform.position + Vector3.down * gameController.tileSize * 2, rotationAxis);
                                }
                                else
                                {
                                    // Same setup: 90 degrees around (0,-1.5,0.5) take (0,0,0) to
                                    // (0,-1,2).
                                    StartAnimating((90f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), (transform.position + (Vector3.down * gameController.tileSize* 1.5f) + (inputDirection * gameController.tileSize / 2 )), rotationAxis);
                                }
                            }
                        }
                        else
                        {
                            // Here the destination has a collider within one tile of it.
                            if (isSprintActive)
                            {
                                if (!Raycast(inputDirection, gameController.tileSize * 2))
                                {
                                    // No wall within two tiles: 180 degrees around the point one
                                    // tile ahead flip (0,0,0) to (0,0,2), two tiles along at the
                                    // same height.
                                    StartAnimating((180f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), (transform.position + (inputDirection * gameController.tileSize)), rotationAxis);
                                }
                                else
                                {
                                    // The wall lies between one and two tiles ahead, because the
                                    // first Raycast found none within one tile. 90 degrees around
                                    // (0,-0.5,1.5) take (0,0,0) to (0,1,2).
                                    StartAnimating((90f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), (transform.position + (inputDirection * gameController.tileSize * 1.5f) + Vector3.down * gameController.tileSize / 2), rotationAxis);
                                }
                            }
                            else
                            {
                                // Plain walking step: 90 degrees around the front-bottom edge
                                // (0,-0.5,0.5) take (0,0,0) to (0,0,1).
                                StartAnimating((90f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), (transform.position + (inputDirection * (gameController.tileSize / 2)) + Vector3.down * gameController.tileSize / 2), rotationAxis);
                            }
                        }
                    } else
                    {
                        // Set rotation axis
                        Vector3 rotationAxis = Vector3.zero;

                        // Same axis rule as for the open-path case.
                        if (inputDirection == Vector3.forward) { rotationAxis = Vector3.right; }
                        if (inputDirection == Vector3.back) { rotationAxis = Vector3.left; }
                        if (inputDirection == Vector3.left) { rotationAxis = Vector3.forward; }
                        if (inputDirection == Vector3.right) { rotationAxis = Vector3.back; }

                        // A wall lies within one tile ahead, so the pivot is the front-top edge:
                        // 180 degrees around (0,0.5,0.5) take (0,0,0) to (0,1,1), one tile up and
                        // one along.
                        StartAnimating((180f / (int)(50 * moveSpeed)), (int)(50 * moveSpeed), transform.position + (inputDirection * (gameController.tileSize / 2)) + Vector3.up * gameController.tileSize / 2, rotationAxis);
                    }
                }
                // While Animating, Update does nothing, so key presses during a move are dropped,
                // not queued.
                break;
        }
    }

    // FixedUpdate is called at the same interval as Unity physics.
    // It is good practice to work with the physics engine in this way.
    public void FixedUpdate()
    {
        switch (state)
        {
            case PlayerState.Animating:
                // The counter rises before the turn, so the call that reaches
                // animationRotStepCount still turns, and exactly that many slices are applied: 10
                // slices of 9 degrees make 90.
                animationRotCurrentSteps++;
                transform.RotateAround(animationPoint, animationAxis, animationRotStepSize);
                
                // If rotated the correct amount then we are finished moving.
                if (animationRotCurrentSteps >= animationRotStepCount)
                {
                    state = PlayerState.WaitingForInput;
                }
                break;
        }
    }

    /// <summary>
    /// Only stores the move and switches the state; the turning starts on the next FixedUpdate.
    /// </summary>
    void StartAnimating(float stepSize, int stepCount, Vector3 point, Vector3 axis)
    {
        animationRotCurrentSteps = 0;
        animationRotStepSize = stepSize;
        animationRotStepCount = stepCount;
        animationPoint = point;
        animationAxis = axis;
        state = PlayerState.Animating;
    }

    bool IsTouchingTiles(float rayLength)
    {
        Vector3 dir;
        return IsTouchingTiles(rayLength, out dir);
    }

    bool IsTouchingTiles(float rayLength, out Vector3 direction)
    {
        Ray ray = new Ray(transform.position, Vector3.left);
        if(Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.left;
            return true;
        }

        ray = new Ray(transform.position, Vector3.right);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.right;
            return true;
        }

        ray = new Ray(transform.position, Vector3.down);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.down;
            return true;
        }

        ray = new Ray(transform.position, Vector3.up);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.up;
            return true;
        }

        ray = new Ray(transform.position, Vector3.forward);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.forward;
            return true;
        }

        ray = new Ray(transform.position, Vector3.back);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.back;
            return true;
        }

        direction = Vector3.zero;
        return false;
    }

    bool IsTouchingTiles(Vector3 point, float rayLength)
    {
        Vector3 dir;
        return IsTouchingTiles(point, rayLength, out dir);
    }

    /// <summary>
    /// Casts one ray of rayLength from point along each of the six axis directions and stops at the
    /// first hit, in the order left, right, down, up, forward, back. It reports that direction
    /// through the out value, or Vector3.zero when no ray hits. Update uses it to ask whether any
    /// collider lies within one tile of a destination cell.
    /// </summary>
    bool IsTouchingTiles(Vector3 point, float rayLength, out Vector3 direction)
    {
        Ray ray = new Ray(point, Vector3.left);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.left;
            return true;
        }

        ray = new Ray(point, Vector3.right);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.right;
            return true;
        }

        ray = new Ray(point, Vector3.down);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.down;
            return true;
        }

        ray = new Ray(point, Vector3.up);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.up;
            return true;
        }

        ray = new Ray(point, Vector3.forward);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.forward;
            return true;
        }

        ray = new Ray(point, Vector3.back);
        if (Physics.Raycast(ray, rayLength))
        {
            direction = Vector3.back;
            return true;
        }

        direction = Vector3.zero;
        return false;
    }

    bool IsTouchingLeft(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.left);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingRight(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.right);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingUp(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.up);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingDown(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.down);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingForward(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.forward);
        return Physics.Raycast(ray, rayLength);
    }

    bool IsTouchingBack(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.back);
        return Physics.Raycast(ray, rayLength);
    }

    /// <summary>
    /// A single ray from the current position with no layer mask, so it hits any collider on the
    /// default raycast layers. Update uses it with one tile to find a wall directly ahead, and with
    /// two tiles to see how far a sprint can go.
    /// </summary>
    bool Raycast(Vector3 direction, float rayLength)
    {
        Ray ray = new Ray(transform.position, direction);
        return Physics.Raycast(ray, rayLength);
    }
}
