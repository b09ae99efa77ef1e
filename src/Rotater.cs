/*
 * Spins this object about the Z axis at rotateSpeed degrees per second and reverses direction on
 * each Space release while the game runs. Dead sets the speed to 0 to stop it.
 */
using UnityEngine;

public class Rotater : MonoBehaviour {
    [SerializeField]
    public float rotateSpeed = 5f;

    public GameObject centerPoint;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyUp("space") && centerPoint.GetComponent<RailMovement>().started && !centerPoint.GetComponent<RailMovement>().gameOver) {
            rotateSpeed = rotateSpeed * -1;
        }
		transform.Rotate(Vector3.forward * (rotateSpeed * Time.deltaTime));
	}

	private void LateUpdate() {
	}
	void FixedUpdate() {
        
    }
}
