/*
 * While editing, scales a wall to a tenth of tileSize from the tagged GameController, picks one of
 * two upright orientations, snaps it to tileSize multiples and copies the grid settings into its
 * material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileWallController : MonoBehaviour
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
            transform.localScale = new Vector3(controller.tileSize, controller.tileSize, controller.tileSize) / 10;
            Vector3 localRotation = transform.localRotation.eulerAngles;
            // X is fixed at 90; z is 0 when the negated local yaw rounds to zero quarter turns,
            // else -90: a yaw of 10 gives -0.11, which rounds to 0, so z is 0; a yaw of 80 rounds
            // to -1, so z is -90.
            transform.localRotation = Quaternion.Euler(90, 0, (Mathf.Round((-localRotation.y)/90)*90)==0 ? 0 : -90);

            Vector3 position = transform.position;
            transform.position = new Vector3(
                Mathf.Round(position.x / controller.tileSize) * controller.tileSize,
                Mathf.Round(position.y / controller.tileSize) * controller.tileSize,
                Mathf.Round(position.z / controller.tileSize) * controller.tileSize);

            renderer.sharedMaterial.SetFloat("_GridThickness", controller.gridThickness);
            renderer.sharedMaterial.SetFloat("_GridOpacity", controller.gridOpacity);
        }
    }
}
