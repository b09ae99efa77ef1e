using UnityEngine;

public class ObstacleCollection : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

        /// <summary>
        /// Any obstacle entering this trigger is destroyed.
        /// </summary>
        void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag("Obstacle")) {
            Debug.Log("hi");
            Destroy(col.gameObject);
        }
    }
}
