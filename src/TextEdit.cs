/*
 * Replaces this object's text mesh content with a fixed French credits text at start.
 */
using UnityEngine;

public class TextEdit : MonoBehaviour {

	public string myText;
	
	void Start () {
		
		this.GetComponent<TextMesh>().text = "Trombiya est un jeu 100% marocain conçu et\nréalisé par l’équipe « coup de cœur » des\nzalvorix days 2013, édité par zalvorix,";
	}
}
