/*
 * While the editor is not playing, sizes a cube to exactly one tile, snaps it so its centre sits
 * half a tile above a grid level, and copies the GameController's grid line thickness and opacity
 * into its shared material on each Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileCubeController: MonoBehaviour {
    public GameController controller;       // Reference to the GameController Object

    // Material Reference
    public MeshRenderer renderer;

    void Start () {
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        renderer = GetComponent<MeshRenderer>();
    }
	
	void Update () {

        if (!Application.isPlaying)
        {
            if (controller == null)
            {
                controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }

            // Cube edges equal tileSize, so the centre rule below puts its faces on grid lines.
            transform.localScale = new Vector3(controller.tileSize, controller.tileSize, controller.tileSize);

            Vector3 current = transform.position;
            // x and z round to whole multiples and y to half-tile offsets. With tileSize 1, a y of
            // 0.7 becomes round(0.2) + 0.5 = 0.5.
            transform.position = new Vector3(
                Mathf.Round(current.x/controller.tileSize)*controller.tileSize,
                Mathf.Round((current.y-controller.tileSize*.5f)/controller.tileSize)*controller.tileSize+controller.tileSize*.5f,
                Mathf.Round(current.z/controller.tileSize)*controller.tileSize
                );

            // Because the material is shared, every cube using it gets these values.
            renderer.sharedMaterial.SetFloat("_GridThickness", controller.gridThickness);
            renderer.sharedMaterial.SetFloat("_GridOpacity", controller.gridOpacity);
        }
    }
}
