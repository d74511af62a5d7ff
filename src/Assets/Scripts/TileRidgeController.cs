/*
 * While editing, sizes a ridge tile to one tileSize per axis, snaps it on a grid read from the
 * tagged GameController and copies the grid line settings into its shared material; play mode
 * skips all of it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileRidgeController : MonoBehaviour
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
            transform.localScale = new Vector3(controller.tileSize, controller.tileSize, controller.tileSize);

            Vector3 position = transform.position;
            float halfSize = controller.tileSize / 2;
            // X and z snap to half-tile steps and y to cell centres: with tileSize 2, an x of 2.6
            // becomes 3, and a y of 1.2 gives 0.1, rounds to 0 and lands at 1.
            transform.position = new Vector3(
                Mathf.Round(position.x / halfSize) * halfSize,
                Mathf.Round((position.y - controller.tileSize * 0.5f) / controller.tileSize) * controller.tileSize + controller.tileSize * 0.5f,
                Mathf.Round(position.z / halfSize) * halfSize);

            renderer.sharedMaterial.SetFloat("_GridThickness", controller.gridThickness);
            renderer.sharedMaterial.SetFloat("_GridOpacity", controller.gridOpacity);
        }
    }
}
