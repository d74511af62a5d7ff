/*
 * Moves the player instantly, one tile per key press, without animation. An arrow key steps one
 * tile toward an open neighbouring cell, then drops the player tile by tile until any of six axis
 * rays finds something within a tile. Space, when no arrow was pressed, climbs one tile up and one
 * tile toward the first wall found on the left, right, forward or back side.
 */
using UnityEngine;

public class PlayerController2 : MonoBehaviour {
    
    private GameController gameController;
    private Vector3 gridOffset;
    private PlayerState state;
    
    //Variables used for animating movements
    private float animationCurrentTime;
    private float animationDuration;
    private float animationCurrentTimeNormalized;
    private Vector3 animationPosStart;
    private Vector3 animationPosEnd;
    private Vector3 animationRotStart;
    private Vector3 animationRotEnd;
    

    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        Vector3 pos = transform.position;
        Vector3 actual = new Vector3(
                Mathf.Round(pos.x / gameController.tileSize) * gameController.tileSize,
                Mathf.Round(pos.y / gameController.tileSize) * gameController.tileSize,
                Mathf.Round(pos.z / gameController.tileSize) * gameController.tileSize);
        // gridOffset is the gap to the nearest grid point; subtracting it restores the original
        // position, so the player stays where it was placed.
        gridOffset = actual - transform.position;
        transform.position = actual - gridOffset;

        state = PlayerState.WaitingForInput;
    }
	
	// Update is called once per frame
    //Handle Input
	void Update () {
        Vector3 direction = Vector3.zero;

        // Left maps to back, Right to forward, Up to left and Down to right in world axes. With
        // several arrows in one frame, the last one checked wins.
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
            // Moves only when nothing lies within one tile ahead; otherwise the press does
            // nothing.
            if (!Raycast(direction, gameController.tileSize))
            {
                transform.position += direction * gameController.tileSize;
                int count = 0;
                // Falls until something lies within one tile in any axis direction, so stopping
                // beside a wall ends the fall too. The counter caps the loop: the break fires when
                // count is 101 before its increment, after the 102nd drop.
                while (!IsTouchingTiles(gameController.tileSize))
                {
                    transform.position += Vector3.down * gameController.tileSize;
                    if(count ++ > 100)
                    {
                        break;
                    }
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // The first side that hits wins, checked left, right, forward, back; if none hits,
            // Space does nothing. Moving up and then across puts the player on top of that wall
            // tile.
            if (IsTouchingLeft(gameController.tileSize))
            {
                transform.position += Vector3.up * gameController.tileSize;
                transform.position += Vector3.left * gameController.tileSize;
            }
            else if (IsTouchingRight(gameController.tileSize))
            {
                transform.position += Vector3.up * gameController.tileSize;
                transform.position += Vector3.right * gameController.tileSize;
            }
            else if (IsTouchingForward(gameController.tileSize))
            {
                transform.position += Vector3.up * gameController.tileSize;
                transform.position += Vector3.forward * gameController.tileSize;
            }
            else if (IsTouchingBack(gameController.tileSize))
            {
                transform.position += Vector3.up * gameController.tileSize;
                transform.position += Vector3.back * gameController.tileSize;
            }
        }
    }

    //Returns true if we are touching tile
    private bool IsTouchingTiles(float rayLength)
    {
        Vector3 direction;
        return IsTouchingTiles(rayLength, out direction);
    }

    /// <summary>
    /// Casts six rays of rayLength from the current position, in the order left, right, down, up,
    /// forward, back, and reports the first hit. direction is zero when none hit.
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

    /// <summary>
    /// Probes along one world axis from the current position with a single ray; the Space climb
    /// uses the four horizontal ones.
    /// </summary>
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
    /// True when anything lies within rayLength along direction; with one tileSize it tells whether
    /// the next cell is blocked.
    /// </summary>
    private bool Raycast(Vector3 direction, float rayLength)
    {
        Ray ray = new Ray(transform.position, direction);
        return Physics.Raycast(ray, rayLength);
    }
}
