/*
 * While the scene is edited, sizes a cube two tiles wide in x and z and one tile tall, snaps it to
 * the grid from the tagged GameController and copies the grid line settings into its material;
 * nothing runs in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileMediumCubeController : MonoBehaviour
{
    public GameController controller;
    public MeshRenderer renderer;

    void Start()
    {
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        renderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            if (controller == null) {
                controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
            transform.localScale = new Vector3(controller.tileSize * 2, controller.tileSize, controller.tileSize * 2);
            Vector3 position = transform.position;
            // X and z snap to cell centres, half a tile off the grid lines: with tileSize 1, an x
            // of 2.2 gives 1.7, rounds to 2, and lands at 2.5.
            transform.position = new Vector3(
                Mathf.Round((position.x - controller.tileSize * 0.5f) / controller.tileSize) * controller.tileSize + controller.tileSize * 0.5f,
                Mathf.Round(position.y / controller.tileSize) * controller.tileSize,
                Mathf.Round((position.z - controller.tileSize * 0.5f) / controller.tileSize) * controller.tileSize + controller.tileSize * 0.5f);

            renderer.sharedMaterial.SetFloat("_GridThickness", controller.gridThickness);
            renderer.sharedMaterial.SetFloat("_GridOpacity", controller.gridOpacity);
        }
    }
}
