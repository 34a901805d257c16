/*
 * Counts life down by frame time, then destroys its game object.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
	
	public float life;

	void Update () {
		if(life > 0)
			life -= Time.deltaTime;
		else
			Destroy(this.gameObject);
	}
}
