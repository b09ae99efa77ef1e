/*
 * Ends the game when this object's trigger touches an Obstacle. It plays the death sound, stops
 * the parent Rotater, marks the centre ball's RailMovement as over, fades the screen to white and
 * reloads scene 0 three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dead : MonoBehaviour {
    public GameObject mainCamera;
    public GameObject centerBall;
    public AudioSource diededSound;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D col) {
		    if(col.CompareTag("Obstacle")) {
                Debug.Log("Dieded.");
                
            diededSound.Play();
	    
            transform.parent.GetComponent<Rotater>().rotateSpeed = 0;
                
            // Clearing started stops scoring in RailMovement.FixedUpdate. Setting gameOver stops
            // the run's movement and the input-driven effects in the other scripts.
            centerBall.GetComponent<RailMovement>().started = false;
            centerBall.GetComponent<RailMovement>().gameOver = true;
            centerBall.GetComponent<RailMovement>().fadeToWhite();
            StartCoroutine("ReloadGame");
        }
	}


    IEnumerator ReloadGame()
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(0);
    }
}
