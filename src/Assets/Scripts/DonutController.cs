/*
 * In the editor, snaps its object to the grid of GameController.tileSize. It rounds x and z to
 * tile multiples, y to tile centres half a tile up, and yaw to a multiple of 90 degrees, with no
 * tilt and a scale of 10. In play mode Update leaves the object alone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DonutController : MonoBehaviour {

    public GameController controller;
    
    public Transform raycastPoint;
	// Use this for initialization
	void Start () {
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!Application.isPlaying)
        {

            if(controller == null)
            {
                controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
            
            transform.localScale = new Vector3(10, 10, 10);
            Vector3 pos = transform.position;
            // Example with tileSize 1 and y 2.3: (2.3 - 0.5) rounds to 2, and adding 0.5 gives
            // 2.5.
            transform.position = new Vector3(
                Mathf.Round(pos.x / controller.tileSize) * controller.tileSize,
                Mathf.Round((pos.y - controller.tileSize * 0.5f) / controller.tileSize) * controller.tileSize + controller.tileSize * 0.5f,
                Mathf.Round(pos.z / controller.tileSize) * controller.tileSize);

            Vector3 rot = transform.rotation.eulerAngles;
            transform.rotation =
                Quaternion.Euler(0f, Mathf.Round(rot.y / 90) * 90, 0f);
            
        }
    }
}
