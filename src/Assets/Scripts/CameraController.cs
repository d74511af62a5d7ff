/*
 * Follows a target at the offset it had at Start. Each LateUpdate closes a followSpeed fraction of
 * the remaining gap, so the catch-up rate depends on frame rate.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public Transform target;
    private Vector3 offset;
    [Range(0.001f, 0.2f)]
    public float followSpeed = 0.5f;

    // Use this for initialization
    void Start () {
        if (target != null)
        {
            offset = transform.position - target.position;
        }
    }
	
	// Update is called once per frame
	void LateUpdate () {
		if(target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.position + offset, followSpeed);
        }
	}
}
