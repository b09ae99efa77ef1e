using UnityEngine;

public class SineMovement : MonoBehaviour
{
	private Vector3 _startPosition;
	private float elapsedTime;
	public float startTime;
	public GameObject center, camera;
	public bool started;

	private AudioSource audio;
	public AudioClip kickSound;
	public AudioClip clapSound;
	
	//Amplitude For Center
	[SerializeField, Range(1f,3f)]
	private float sineAmplitudeModifier; //for changing quickly in editor 
	
	//Length For Center And Camera:
	[SerializeField, Range(1f, 5f)]
	private float sineLengthModifier;

	[SerializeField]
	private float speed = 1f;

	void Start ()
	{
		_startPosition = new Vector3 (0, 0, 0);
		audio = GetComponent<AudioSource> ();
		
		// Overwrites any center set in the inspector; needs objects tagged Player and MainCamera
		// carrying RailMovement and UpwardsMotion, or setSineLength throws.
		center = GameObject.FindWithTag ("Player");
		camera = GameObject.FindWithTag ("MainCamera");
		// Must follow both lookups; changes to the modifiers during play are not passed on.
		setSineLength ();
	}

	//No Need For Update As This Is Adjusted Once On Start
	private void setSineLength(){
		
		(center.GetComponent<RailMovement> ()).ampSineLength(sineAmplitudeModifier, sineLengthModifier);

		(camera.GetComponent<UpwardsMotion> ()).sineLength(sineLengthModifier);

	}
}
