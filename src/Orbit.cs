/*
 * Circles this object around the cube's position about axis at rotationSpeed degrees per second,
 * while easing its distance from that centre toward radius at radiusSpeed units per second.
 */
using UnityEngine;

public class Orbit : MonoBehaviour {

	// Use this for initialization
    public GameObject cube;
	void Start () {
        transform.position = new Vector3(0f, -10f, -5f);
		center = cube.transform;
        // Projects the fixed start point onto a sphere of the current radius around the centre,
        // before radius is set to 2.
        transform.position = (transform.position - center.position).normalized * radius + center.position;

        radius = 2;
	}
	
	// Update is called once per frame
	void Update () {
		                transform.RotateAround (center.position, axis, rotationSpeed * Time.deltaTime);

                        desiredPosition = (transform.position - center.position).normalized * radius + center.position; 

                        transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);
	}

    public Transform center;
    public Vector3 desiredPosition;
    public Vector3 axis = Vector3.up;
    public float radius = 2.0f;
    public float radiusSpeed = 0.5f;
    public float rotationSpeed = 80.0f;
}
