using UnityEngine;

public class ParticleBurst : MonoBehaviour {
    private ParticleSystem ps;
    public GameObject centerPoint;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
        ps.emissionRate = 0f;
    }
	
	// Update is called once per frame
	void Update () {
	    // Emits on the space release, only while a run is in progress.
	    if(Input.GetKeyUp(KeyCode.Space) && centerPoint.GetComponent<RailMovement>().started && !centerPoint.GetComponent<RailMovement>().gameOver)  {
            ps.Emit(1);
        }
	}
}
