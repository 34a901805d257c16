using UnityEngine;

/// <summary>
/// The level's goal (tag Objective). The player entering it during play ends the level once;
/// Init re-arms it for a replay.
/// </summary>
public class ObjectiveScript : MonoBehaviour {

	private GameManager controller;
	private bool isReached;

	void Start () {
		controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
	}

	void OnTriggerEnter (Collider col) {
		if(col.gameObject.tag == "Player" && controller.GetState() == GameState.isPlaying && !isReached){
			isReached = true;
			controller.StartCoroutine(controller.NextLevel());
		}
	}

	public void Init(){
		isReached = false;
	}
}
