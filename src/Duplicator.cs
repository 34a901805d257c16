using UnityEngine;

/// <summary>
/// A duplicator pad (tag Duplicator): the player entering it gets a clone, once until
/// ResetDuplicator re-arms it.
/// </summary>
public class Duplicator : MonoBehaviour {

	private GameManager controller;
	private bool isUsed;

	void Start () {
		controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
	}

	void OnTriggerEnter (Collider col) {
		if(col.gameObject.tag == "Player" && !isUsed){
			isUsed = true;
			controller.Duplicate();
		}
	}

	public void ResetDuplicator(){
		isUsed = false;
	}
}
