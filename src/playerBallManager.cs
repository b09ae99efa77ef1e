using UnityEngine;

public class playerBallManager : MonoBehaviour {
    [SerializeField]
    private float distanceToCenter = 5f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Pins the ball at a fixed distance along the local Y axis each frame.
		transform.localPosition = new Vector3(0f, distanceToCenter, 0f);

	}
}
