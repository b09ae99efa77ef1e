/*
 * Plays one of the first three harmony clips on each Space press during a running game, and never
 * plays the same index twice in a row.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    AudioSource audio;
    public AudioClip[] harmonyArray;
    public GameObject centerPoint;
    int index;
    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space) && centerPoint.GetComponent<RailMovement>().started && !centerPoint.GetComponent<RailMovement>().gameOver) {

            audio.PlayOneShot(harmonyArray[generateRandomNumber(0,3)], 1);
        }
    }

    static int lastRandomNumber;

     /// <summary>
     /// Rerolls until the int from [min, max) differs from the previous result, so (0,3) yields 0,
     /// 1 or 2. Because lastRandomNumber starts at 0, the first pick is 1 or 2.
     /// </summary>
     public static int generateRandomNumber(int min, int max) {
        int randomResult = Random.Range(min, max);
        if (randomResult != lastRandomNumber)
        {
            lastRandomNumber = randomResult;
            Debug.Log(randomResult);
            return randomResult;
        }
        else
        {
            return generateRandomNumber(min, max);
        }
    }  
}
