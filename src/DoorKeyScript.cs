using UnityEngine;
using System.Collections;

/// <summary>
/// A key (tag Key): the player entering it opens its door; SwitchKeyOff closes the door again on
/// a replay.
/// </summary>
public class DoorKeyScript : MonoBehaviour {

	public GameObject door;

	void OnTriggerEnter (Collider col) {
		if(col.gameObject.tag == "Player"){
			door.SetActive(false);
		}
	}

	public IEnumerator SwitchKeyOff(){
		door.SetActive(true);
		yield return null;
	}
}
