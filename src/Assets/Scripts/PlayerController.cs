/*
 * Moves the player one tile at a time by rolling it over an edge, like a tipping cube. Update
 * reads arrow keys only in WaitingForInput and picks one of three rolls from raycasts against
 * nearby tiles. StartAnimating stores the pivot, axis and step values and switches to Animating.
 * FixedUpdate then rotates one step per physics tick and switches back when the step count is
 * reached, so keys pressed mid-roll are ignored.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    
    private GameController gameController;
    private Vector3 gridOffset;
    /// <summary>
    /// WaitingForInput lets Update accept a move, and Animating lets FixedUpdate rotate.
    /// </summary>
    private PlayerState state;

    private Vector3 animationPoint;
    private Vector3 animationAxis;

    /// <summary>
    /// Degrees per physics tick; multiplied by animationRotStepCount it gives the whole roll of 90
    /// or 180 degrees.
    /// </summary>
    private float animationRotStepSize;
    private int animationRotCurrentSteps;
    private int animationRotStepCount;

    /// <summary>
    /// The roll takes (int)(50 × moveSpeed) steps, so 0.2 gives 10. The lower bound 0.05 still
    /// gives 2 steps, keeping the divisor above zero.
    /// </summary>
    [Range(0.05f, 1.5f)]
    public float moveSpeed = 0.2f;


    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        Vector3 pos = transform.position;
        Vector3 actual = new Vector3(
                Mathf.Round(pos.x / gameController.tileSize) * gameController.tileSize,
                Mathf.Round(pos.y / gameController.tileSize) * gameController.tileSize,
                Mathf.Round(pos.z / gameController.tileSize) * gameController.tileSize);
        // gridOffset is the distance from the start position to its nearest grid point, and
        // subtracting it again leaves the transform where it was.
        gridOffset = actual - transform.position;
        transform.position = actual - gridOffset;

        state = PlayerState.WaitingForInput;
    }
	
	// Update is called once per frame
    //Handle Input
	void Update () {
        switch (state)
        {
            case (PlayerState.WaitingForInput):
                Vector3 direction = Vector3.zero;

                // Keys map to world axes: Left to back, Right to forward, Up to left, Down to
                // right. If several arrows go down in one frame, the last one checked (Down) wins.
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    direction = Vector3.back;
                }
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    direction = Vector3.forward;
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    direction = Vector3.left;
                }
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    direction = Vector3.right;
                }

                if (direction != Vector3.zero)
                {
                    // Three rolls, each about an edge half a tile ahead. If the way is open and
                    // nothing lies within a tile of the destination cell, a 180° roll about the
                    // lower edge ends one tile ahead and one down. If it is open with support, a
                    // 90° roll ends one tile ahead on the same level. If it is blocked, a 180°
                    // roll about the upper edge ends one tile ahead and one up.
                    if (!Raycast(direction, gameController.tileSize))
                    {
                        // The axis is perpendicular to direction and signed so that a positive
                        // rotation carries the top of the body toward direction; forward uses
                        // right.
                        Vector3 axis = Vector3.zero;
                        if (direction == Vector3.forward)
                            axis = Vector3.right;
                        if (direction == Vector3.back)
                            axis = Vector3.left;
                        if (direction == Vector3.left)
                            axis = Vector3.forward;
                        if (direction == Vector3.right)
                            axis = Vector3.back;
                        if(!IsTouchingTiles(transform.position + direction * gameController.tileSize, gameController.tileSize))
                        {
                            // Example with tileSize 1 and moveSpeed 0.2: 10 steps of 18° about a
                            // pivot half a tile ahead and half a tile down.
                            StartAnimating(180f / (int)(50 * moveSpeed), (int)(50 * moveSpeed), transform.position + direction * (gameController.tileSize/ 2f) + Vector3.down*gameController.tileSize/2f, axis);
                        }
                        else
                        {
                            // Same pivot but 90°: 10 steps of 9° with the defaults, laying the
                            // body on the next tile.
                            StartAnimating(90f/ (int)(50 * moveSpeed), (int)(50 * moveSpeed), transform.position + direction * (gameController.tileSize / 2f) + Vector3.down * gameController.tileSize / 2f, axis);
                        }
                    }
                    else
                    {
                        Vector3 axis = Vector3.zero;
                        if (direction == Vector3.forward)
                            axis = Vector3.right;
                        if (direction == Vector3.back)
                            axis = Vector3.left;
                        if (direction == Vector3.left)
                            axis = Vector3.forward;
                        if (direction == Vector3.right)
                            axis = Vector3.back;
                        // The pivot is raised half a tile instead, so the roll goes over the top
                        // edge of the blocking tile.
                        StartAnimating(180f / (int)(50 * moveSpeed), (int)(50 * moveSpeed), transform.position + direction * (gameController.tileSize / 2f) + Vector3.up * gameController.tileSize / 2f, axis);
                    }
                }

                break;
        }
	}

    /// <summary>
    /// Runs once per physics tick, so a roll lasts stepCount fixed steps whatever the frame rate:
    /// 10 steps at a 0.02 s fixed step take 0.2 s.
    /// </summary>
    public void FixedUpdate()
    {
        switch (state)
        {
            case (PlayerState.Animating):
                animationRotCurrentSteps++;
                // Equal increments make the total stepSize × stepCount, ending on 90 or 180
                // degrees up to float rounding.
                transform.RotateAround(animationPoint, animationAxis, animationRotStepSize);

                if(animationRotCurrentSteps >= animationRotStepCount)
                {
                    state = PlayerState.WaitingForInput;
                }
                
                break;
        }
    }

    /// <summary>
    /// Resets the step counter before changing state, so FixedUpdate starts a fresh roll.
    /// </summary>
    private void StartAnimating(float stepSize, int stepCount, Vector3 point, Vector3 axis)
    {
        animationRotCurrentSteps = 0;
        animationRotStepSize = stepSize;
        animationRotStepCount = stepCount;
        animationPoint = point;
        animationAxis = axis;
        state = PlayerState.Animating;
    }
    
    //Returns true if we are touching tile
    private bool IsTouchingTiles(float rayLength)
    {
        Vector3 direction;
        return IsTouchingTiles(rayLength, out direction);
    }

    /// <summary>
    /// Casts six rays of rayLength from the current position, in the order left, right, down, up,
    /// forward, back, and reports the first that hits. direction is zero when none hit.
    /// </summary>
    private bool IsTouchingTiles(float rayLength, out Vector3 direction)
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

    private bool IsTouchingTiles(Vector3 point, float rayLength)
    {
        Vector3 direction;
        return IsTouchingTiles(point, rayLength, out direction);
    }

    /// <summary>
    /// The same six-ray test from any point. Update runs it on the destination cell to decide
    /// between a supported roll and a drop.
    /// </summary>
    private bool IsTouchingTiles(Vector3 point, float rayLength, out Vector3 direction)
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

    private bool IsTouchingLeft(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.left);
        return Physics.Raycast(ray, rayLength);

    }

    private bool IsTouchingRight(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.right);
        return Physics.Raycast(ray, rayLength);

    }

    private bool IsTouchingUp(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.up);
        return Physics.Raycast(ray, rayLength);

    }

    private bool IsTouchingDown(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.down);
        return Physics.Raycast(ray, rayLength);

    }

    private bool IsTouchingForward(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.forward);
        return Physics.Raycast(ray, rayLength);

    }

    private bool IsTouchingBack(float rayLength)
    {
        Ray ray = new Ray(transform.position, Vector3.back);
        return Physics.Raycast(ray, rayLength);

    }
    
    /// <summary>
    /// True when anything lies within rayLength along direction. Update passes one tileSize to
    /// learn whether the next cell is blocked.
    /// </summary>
    private bool Raycast(Vector3 direction, float rayLength)
    {
        Ray ray = new Ray(transform.position, direction);
        return Physics.Raycast(ray, rayLength);
    }
}
