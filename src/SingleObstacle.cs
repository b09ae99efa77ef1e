/*
 * Builds one obstacle as a path of four waypoints running up, sideways, then up, and animates a
 * drawer object along it one segment at a time. A capsule collider grows along each segment as it
 * is drawn. Start picks a random length and sideways shift, creates the waypoints and caches their
 * transforms, and Update then steps through animationPhase 1 to 3.
 */
using UnityEngine;

public class SingleObstacle : MonoBehaviour {

    public float maxObstacleDistance = 10f;
    public float minObstacleDistance = 5f;
    public float minObstacleHorizontal = 5f;
    public float maxObstacleHorizontal = 5f;
    public float ObstacleDistance;
    public float ObstacleHorizontal;
    private float animationdistance;

    public float animationSpeed = .1f;
    public GameObject obstacleDrawer;

    public CapsuleCollider2D capsule1;
    public CapsuleCollider2D capsule2;
    public CapsuleCollider2D capsule3;

    /// <summary>
    /// setWayPointObjects fills this with fresh child objects, replacing any assigned entries. The
    /// index order is the drawing order.
    /// </summary>
    public GameObject[] waypointGameobjects = new GameObject[4];

    private Transform transform1;
    private Transform transform2;
    private Transform transform3;
    private Transform transform4;

    private float distanceLeft;

    /// <summary>
    /// Selects the segment Update draws: 1 is waypoint 0 to 1, 2 is 1 to 2, 3 is 2 to 3, and 4
    /// means finished.
    /// </summary>
    private int animationPhase = 1;
	// Use this for initialization
	void Start () {
        ObstacleDistance = Random.Range(minObstacleDistance, maxObstacleDistance);
        ObstacleHorizontal = Random.Range(minObstacleHorizontal, maxObstacleHorizontal);
		setWayPointObjects();
        // This must follow setWayPointObjects, since the cached transforms belong to the objects
        // it has just created.
        transform1 = waypointGameobjects[0].transform;
        transform2 = waypointGameobjects[1].transform;
        transform3 = waypointGameobjects[2].transform;
        transform4 = waypointGameobjects[3].transform;
        
        capsule1.enabled = true;
        capsule2.enabled = true;
        capsule3.enabled = true;
    }

	void setWayPointObjects() {

        for (int i = 0; i < waypointGameobjects.Length; i++) {
        waypointGameobjects[i] = new GameObject("waypointObject" + i.ToString());
        waypointGameobjects[i].transform.parent = transform;
            if(i == 0) {
            waypointGameobjects[i].transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            if (i == 1) {
            // Rises by a random amount between a quarter and a half of ObstacleDistance, so with a
            // distance of 8 that is 2 to 4 units.
            waypointGameobjects[i].transform.localPosition = new Vector3(waypointGameobjects[i - 1].transform.localPosition.x, waypointGameobjects[i - 1].transform.localPosition.y + Random.Range(ObstacleDistance / 4, ObstacleDistance / 2), 0f);
            }
            if(i == 2) {
                // The integer range gives 0 to 9, so values 6 to 9 shift right and 0 to 5 shift
                // left.
                if(Random.Range(0,10) > 5) {
                  waypointGameobjects[i].transform.localPosition = new Vector3(waypointGameobjects[i - 1].transform.localPosition.x + ObstacleHorizontal, waypointGameobjects[i - 1].transform.localPosition.y, 0f);
                } else {
                  waypointGameobjects[i].transform.localPosition = new Vector3(waypointGameobjects[i - 1].transform.localPosition.x - ObstacleHorizontal, waypointGameobjects[i - 1].transform.localPosition.y, 0f);
                }
            }
        if(i == 3) {
            // Tops the path up so the last waypoint sits at ObstacleDistance. With a distance of 8
            // and waypoint 2 at y 3, it rises another 5.
            distanceLeft = ObstacleDistance - waypointGameobjects[2].transform.localPosition.y;
            waypointGameobjects[i].transform.localPosition = new Vector3(waypointGameobjects[i - 1].transform.localPosition.x, waypointGameobjects[i - 1].transform.localPosition.y + distanceLeft, 0f);
        }
      }
    }


	// Update is called once per frame
	void Update () {        
     if(animationPhase == 1) {
        // animationdistance advances twice per frame. This Lerp uses its value d, and the offset
        // below also uses d but halved, which puts the collider's centre midway along the drawn
        // part. With animationSpeed 0.1, d runs 0, 2, 4 and so on, and the drawer reaches the
        // waypoint when d is 10.
        obstacleDrawer.transform.localPosition = Vector3.Lerp(transform1.localPosition,transform2.localPosition, animationdistance++ * animationSpeed);
        // The first and third segments are vertical, so the capsule's height grows with the drawn
        // length while its width stays 1.
        capsule1.size = new Vector2(1f, Vector3.Distance(transform1.localPosition, obstacleDrawer.transform.localPosition));
        capsule1.offset = Vector2.Lerp(transform1.localPosition,transform2.localPosition, (animationdistance++ - 1) * animationSpeed * 0.5f);
            if(Vector3.Distance(obstacleDrawer.transform.localPosition,transform2.localPosition) < 0.1f) {
                animationPhase++;
                animationdistance = 0;
            }
        }

    if(animationPhase == 2) {
        obstacleDrawer.transform.localPosition = Vector3.Lerp(transform2.localPosition,transform3.localPosition, animationdistance++ * animationSpeed);
        // The middle segment is horizontal, so the width grows here instead.
        capsule2.size = new Vector2(Vector3.Distance(transform2.localPosition, obstacleDrawer.transform.localPosition), 1f);
        capsule2.offset = Vector2.Lerp(transform2.localPosition,transform3.localPosition, (animationdistance++ - 1) * animationSpeed * 0.5f);
            if(Vector3.Distance(obstacleDrawer.transform.localPosition,transform3.localPosition) < 0.1f) {
                animationPhase++;
                animationdistance = 0;
            }
        }

    if(animationPhase == 3) {
        obstacleDrawer.transform.localPosition = Vector3.Lerp(transform3.localPosition, transform4.localPosition, animationdistance++ * animationSpeed);
        capsule3.size = new Vector2(1f, Vector3.Distance(transform3.localPosition, obstacleDrawer.transform.localPosition));
        capsule3.offset = Vector2.Lerp(transform3.localPosition, transform4.localPosition, (animationdistance++ - 1) * animationSpeed * 0.5f);
            // Phase 3 does not reset animationdistance, because phase 4 runs no branch and the
            // obstacle stays fully drawn.
            if(Vector3.Distance(obstacleDrawer.transform.localPosition, transform4.localPosition) < 0.1f) {
                animationPhase++;
            }
        }
    }

}
