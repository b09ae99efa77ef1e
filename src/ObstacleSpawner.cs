/*
 * Spawns an obstacle rig offsetYSpawn above the centre ball on a randomly chosen side, first after
 * firstSpawnSeconds and then every SpawnFrequency seconds.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour {

 public GameObject obstacleRig;
 public GameObject centerBall;
 public float firstSpawnSeconds = 10f;
 public float SpawnFrequency = 10f;
 public float offsetYSpawn = 10f;
 public float spawnXheigth = 10f;
	// Use this for initialization
	void Start () {
		InvokeRepeating("spawnObstacle", firstSpawnSeconds, SpawnFrequency);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
 void spawnObstacle() {
     float random1 = Random.Range(0.0f, 10.0f);
     // The split is roughly even. Values from 5 up place the rig at +spawnXheigth turned 90
     // degrees, and values below 5 place it at -spawnXheigth turned 270 degrees, mirroring it.
     if (random1 >= 5) {
         Instantiate(obstacleRig, new Vector3(spawnXheigth, centerBall.transform.position.y + offsetYSpawn, 0f), Quaternion.Euler(0f, 0f, 90));
     } else {
         Instantiate(obstacleRig, new Vector3(-spawnXheigth, centerBall.transform.position.y + offsetYSpawn, 0f), Quaternion.Euler(0f, 0f, 270f));
    }
}
}
