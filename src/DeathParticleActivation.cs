using UnityEngine;

/// <summary>
/// Emits one particle per frame for as long as the center ball's RailMovement reports game over.
/// </summary>
public class DeathParticleActivation : MonoBehaviour {
    private ParticleSystem ps;
    public GameObject centerBall;
    // Use this for initialization
    void Start () {
        ps = GetComponent<ParticleSystem>();
        // Zero emission rate keeps the system silent until Emit is called by hand.
        ps.emissionRate = 0f;

    }
	
	// Update is called once per frame
	void Update () {
		if(centerBall.GetComponent<RailMovement>().gameOver) {
            ps.Emit(1);
        }
	}
}
