/*
 * Holds state shared across objects: the music pitch, the tile size other objects snap and move
 * by, and a clock (currentTime, lastBeatTime) that others read and write. In play mode it starts
 * the Player-tagged AudioSource and lets PageUp and PageDown step the pitch through pitchLevels.
 * In the editor it keeps tileSize at least 1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameController : MonoBehaviour {

    private AudioSource sound;
    public int startingPitchIndex;
    public int currentPitchIndex;
    public float tileSize = 1f;

    [HideInInspector]
    public float startTime;
    [HideInInspector]
    public float currentTime;
    [HideInInspector]
    public float lastBeatTime;

    public float[] pitchLevels = new float[5] { 0.8f, 0.9f, 1.0f, 1.1f, 1.2f };
    
    public float baseLineBeatSpeed = 0.668f;
    public float[] beatSpeeds = new float[5];

    [Range(0f, 0.1f)]
    public float gridThickness = 0.05f;
    [Range(0f, 1f)]
    public float gridOpacity = 1f;

    // Use this for initialization
    void Start () {
        if (Application.isPlaying)
        {
            sound = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();
            currentPitchIndex = startingPitchIndex;
            sound.Play();

            startTime = 0f;
            lastBeatTime = 0f;
            currentTime = 0f;
        }
        Application.runInBackground = true;

        //Fill the beat speeds array (Order beats speeds like pitches Highest - Lowest)
        for(int i = 0; i < pitchLevels.Length; i ++)
        {
            // Fills in reverse order: with the defaults, index 0 gets 1.2 × 0.668 ≈ 0.80 and index
            // 4 gets 0.8 × 0.668 ≈ 0.53. pitchLevels must be no longer than beatSpeeds.
            beatSpeeds[i] = pitchLevels[pitchLevels.Length - 1 -  i] * baseLineBeatSpeed;
        }
    }
	
	// Update is called once per frame
	void Update () {

        if (!Application.isPlaying)
        {
            tileSize = Mathf.Max(tileSize, 1);
        }
        else
        {

            if (Input.GetKeyDown(KeyCode.PageUp))
            {
                currentPitchIndex++;
            }
            if (Input.GetKeyDown(KeyCode.PageDown))
            {
                currentPitchIndex--;
            }
            // Clamps to 0..Length-1, so presses past either end stay on the last valid pitch.
            currentPitchIndex = (int)Mathf.Min(pitchLevels.Length - 1, Mathf.Max(0, currentPitchIndex));

            sound.pitch = pitchLevels[currentPitchIndex];

            currentTime += Time.deltaTime;
        }
    }
}
