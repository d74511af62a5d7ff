using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public GameObject[] particlePoints;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SpawnParticles()
    {
        // Every entry must be non-null and carry a ParticleSystem, or this throws partway through.
        for (int i = 0; i < particlePoints.Length; i++)
        {
            particlePoints[i].GetComponent<ParticleSystem>().Play();
        }
    }
}
