/*
 * Keeps a two-point LineRenderer stretched between the start and target objects, setting both ends
 * in Start and again every frame as they move.
 */
using UnityEngine;

public class RenderLine : MonoBehaviour {

    LineRenderer lineRenderer;
    public GameObject start;
    public GameObject target;
	// Use this for initialization
	void Start () {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetPosition(0, start.transform.position);
        lineRenderer.SetPosition(1, target.transform.position);
    }
	
	// Update is called once per frame
	void Update () {
        lineRenderer.SetPosition(0, start.transform.position);
        lineRenderer.SetPosition(1,target.transform.position);

	}
}
