/*
 * Holds the game's core state. A Space release starts a run three seconds later, after which this
 * object follows a sine path upward, the score ticks each physics step, and obstacles spawn at a
 * rate that speeds up over time. Other scripts read started and gameOver to gate input, sound and
 * particles, and Dead clears started, sets gameOver and calls fadeToWhite. startMov and startDelay
 * give a second, delayed start path that also records startTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RailMovement : MonoBehaviour {

    public Text scoreText;
    public Text pressSpace;
    public Text title;
    public Image whiteImage;
    public GameObject orbiter;
    public int targetFrameRate = 60;
    public GameObject obstacleRig;
    public GameObject centerBall;
    public GameObject handle;
    private Vector3 _startPosition;

    /**
     *  Killing parameters
     */
    private float delayTime = 3f;
    public int score;
    private float elapsedTime;
    public float startTime;
    public bool started;
    public bool gameOver;
    public bool allowSpawnObstacles;
    [SerializeField]
    private float speed = 1.0f;

    /**
     *  Obstacle parameters
     */
    public float firstSpawnSeconds = 10f;
    public float SpawnFrequency = 2f;
    public float offsetYSpawn = 10f;
    public float spawnXheigth = 10f;
    public Animator orbitAnimator;
    public Animator handleAnimator;
    public float maxTailLength = 5f;

    IEnumerator delay;
    [SerializeField]
    private float sineAmplitudeModifier;
    [SerializeField]
    private float sineLengthModifier;
    void Awake() {
      Application.targetFrameRate = targetFrameRate;
    }
	// Use this for initialization
	void Start () {
        
        // The trail starts at zero length and is lengthened in Update once the run begins.
        orbiter.GetComponent<TrailRenderer>().time = 0f;
        whiteImage.CrossFadeAlpha(0f, 2f, false);
        scoreText.GetComponent<CanvasRenderer>().SetAlpha(0f);
        score = 0;
        _startPosition = new Vector3(0f,0f,0f);
        orbitAnimator = orbiter.GetComponent<Animator>();
        handleAnimator = handle.GetComponent<Animator>();
        scoreText.text = "0";
        started = false;
        allowSpawnObstacles = false;
        gameOver = false;
	}
	
	// Update is called once per frame
	void Update () {
        if(started && !gameOver) {
  
        // Adds 0.001 seconds of trail per frame until it exceeds maxTailLength. At 60 fps,
        // reaching 5 seconds takes about 5000 frames, roughly 83 seconds.
        if (orbiter.GetComponent<TrailRenderer>().time <= maxTailLength) {
            orbiter.GetComponent<TrailRenderer>().time += 0.001f;
        }
        // The flag lets this branch run once, so only one repeating spawn schedule is started
        // here.
        if (!allowSpawnObstacles) {
            allowSpawnObstacles = true;
            InvokeRepeating("spawnObstacle", firstSpawnSeconds, SpawnFrequency);
        }
            // Uses the absolute Time.time rather than startTime, so on the first running frame y
            // is already Time.time * sineLengthModifier.
            transform.position = _startPosition + new Vector3(Mathf.Sin(Time.time * speed) * sineAmplitudeModifier, Time.time * sineLengthModifier, 0f);
            
        // Integer division shows a tenth of the tick count, so 3517 ticks display as 351.
        scoreText.text = Mathf.Abs(score/10).ToString();
        }
       if(Input.GetKeyUp(KeyCode.Space) && !started) {
            StartCoroutine("StartGame");
            pressSpace.CrossFadeAlpha(0f, 3f, false);
            title.CrossFadeAlpha(0f,3f, false);
        }
        if(Input.GetKeyUp(KeyCode.Escape)) {
            Application.Quit();
        }

    }

    private void FixedUpdate() {
        
        if(started) {
            score++;
            // Every 100 ticks the spawn schedule restarts 0.05 seconds faster. From the default of
            // 2 it takes about 35 cuts, roughly 3500 ticks, to reach 0.25.
            if(score % 100 == 0 && SpawnFrequency > 0.25f) {
                CancelInvoke("spawnObstacle");
                SpawnFrequency -= 0.05f;
                InvokeRepeating("spawnObstacle", SpawnFrequency, SpawnFrequency);
            }
        }
    }



    public void startMov(float ampMod, float lenMod) {

    delay = startDelay();
    StartCoroutine(delay);
    sineAmplitudeModifier = ampMod;
    sineLengthModifier = lenMod;
    }

    public void ampSineLength(float ampMod, float lenMod) {
    sineAmplitudeModifier = ampMod;
    sineLengthModifier = lenMod;
    }

    public void fadeToWhite() {
        whiteImage.CrossFadeAlpha(1f, 2f, false);
    }

    public IEnumerator startDelay() {
        yield return new WaitForSeconds(delayTime);
        started = true;
        startTime = Time.time;
    }

    public IEnumerator StartGame() {
        yield return new WaitForSeconds(3f);
        scoreText.CrossFadeAlpha(1f, 3f, false);
        started = true;
        orbitAnimator.SetTrigger("ScaleTrigger");
        handleAnimator.SetTrigger("HandleTrigger");
    }


    void spawnObstacle() {
       float random1 = Random.Range(0.0f, 10.0f);
       if (random1 >= 5) {
           Instantiate(obstacleRig, new Vector3(spawnXheigth, centerBall.transform.position.y + offsetYSpawn, 0f), Quaternion.Euler(0f, 0f, 90));
       } else {
           Instantiate(obstacleRig, new Vector3(-spawnXheigth, centerBall.transform.position.y + offsetYSpawn, 0f), Quaternion.Euler(0f, 0f, 270f));
       }
    }
}
