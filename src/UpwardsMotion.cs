/*
 * Moves this object straight up from (0, 0, -5) at a rate set by sineLength, starting three
 * seconds after a Space release. Each release starts another such delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpwardsMotion : MonoBehaviour {

	// Use this for initialization
	void Start () {
        _startPosition = new Vector3(0f,0f,-5f);
	}
	private Vector3 _startPosition;
    public bool started;
    [SerializeField]
    private float sineLengthModifier;
	// Update is called once per frame
	void Update () {
            if(started) {
            // As in RailMovement, the height comes from the absolute Time.time, so it jumps to the
            // current value when motion begins.
            transform.position = _startPosition + new Vector3(0f, Time.time * sineLengthModifier, 0f);
            }
       if(Input.GetKeyUp(KeyCode.Space)) {
            StartCoroutine("StartGame");
        } 
	}
    public void sineLength(float lenMod) {
    sineLengthModifier = lenMod;
    }

   public IEnumerator StartGame() {
        yield return new WaitForSeconds(3f);
        started = true;
    }
}
