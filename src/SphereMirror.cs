/*
 * Mirrors this object's mesh texture left to right once, at start, by replacing each UV's u with 1
 * - u.
 */
using UnityEngine;

public class SphereMirror : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Vector2[] uv =  transform.GetComponent<MeshFilter>().mesh.uv;
		for (int i = 0; i < uv.Length; i++){
			// Example: u 0.2 becomes 0.8, and v stays as it is.
			uv[i] = new Vector2(1-uv[i].x , uv [i].y);
		}
		transform.GetComponent<MeshFilter>().mesh.uv  = uv;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
