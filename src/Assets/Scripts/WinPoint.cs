/*
 * In edit mode, fixes the object's scale at 10, snaps it to multiples of the tagged
 * GameController's tileSize and moves the winParticles object onto it. Start plays the object's
 * own ParticleSystem, while SpawnParticles plays the separate winParticles system when called.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WinPoint : MonoBehaviour
{
    public GameController controller;
    public GameObject winParticles;

    void Start()
    {
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        // ExecuteInEditMode makes Start run in the editor as well, so the effect also plays there.
        GetComponent<ParticleSystem>().Play();
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            if (controller == null) {
                controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
            transform.localScale = new Vector3(10, 10, 10);

            
            Vector3 position = transform.position;
            
            transform.position = new Vector3(
                Mathf.Round(position.x / controller.tileSize) * controller.tileSize,
                Mathf.Round(position.y / controller.tileSize) * controller.tileSize,
                Mathf.Round(position.z / controller.tileSize) * controller.tileSize);

            // Keeps winParticles on the snapped point.
            winParticles.transform.position = transform.position;
        }
    }

    public void SpawnParticles() {
        winParticles.GetComponent<ParticleSystem>().Play();
    }
}
