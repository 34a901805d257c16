/*
 * Shows one randomly chosen hint from hints in a child text mesh at start.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	
	public string[] hints;	
	private TextMesh hintText;
	
	void Start () {
		hintText = GetComponentInChildren<TextMesh>();
		hintText.text = hints[Random.Range(0, hints.Length)];
	}
	
}
