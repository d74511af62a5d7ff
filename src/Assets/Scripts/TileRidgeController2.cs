/*
 * In edit mode only, sizes a ridge tile to one tile in x and y and half a tile in z, centres it in
 * a grid cell, limits its rotation to yaw in quarter turns and copies the grid line settings from
 * the tagged GameController into its material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TileRidgeController2 : MonoBehaviour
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
            transform.localScale = new Vector3(controller.tileSize, controller.tileSize, controller.tileSize * 0.5f);

            Vector3 position = transform.position;
            transform.position = new Vector3(
                Mathf.Round((position.x - controller.tileSize * 0.5f) / controller.tileSize) * controller.tileSize + controller.tileSize * 0.5f,
                Mathf.Round(position.y / controller.tileSize) * controller.tileSize,
                Mathf.Round((position.z - controller.tileSize * 0.5f) / controller.tileSize) * controller.tileSize + controller.tileSize * 0.5f);

            Vector3 rotation = transform.rotation.eulerAngles;
            // Tilt about x and z is dropped and yaw rounds to the nearest 90 degrees: 130 gives
            // 1.44, rounds to 1, and becomes 90.
            transform.rotation = Quaternion.Euler(0, Mathf.Round(rotation.y/90)*90, 0);

            renderer.sharedMaterial.SetFloat("_GridThickness", controller.gridThickness);
            renderer.sharedMaterial.SetFloat("_GridOpacity", controller.gridOpacity);
        }
    }
}
