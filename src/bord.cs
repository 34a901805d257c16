/*
 * Snaps the object to a bottom screen corner at Start.
 */
using UnityEngine;

[System.Serializable]
public partial class bord : MonoBehaviour {
	public int type;
	private Camera cam;
	
	// Use this for initialization
	public override void  Start (){
		cam = GameObject.FindGameObjectWithTag ("MainCamera").camera;
		// Type 1 gives bottom-left, type 2 bottom-right, at depth 8; other values keep the
		// position.
		if (type == 1)
			this.transform.position = cam.ScreenToWorldPoint(new Vector3(0, 0, 8));
		else if (type == 2)
			this.transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0, 8));
	}
	
	public override void  Main (){

	}
}
