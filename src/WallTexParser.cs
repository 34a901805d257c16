/*
 * Picks a wall material from the level number: at start it sets the mesh, finds the game
 * controller by tag, then maps the level to one of nine materials.
 */
using UnityEngine;

public class WallTexParser : MonoBehaviour {

	public Material[] WallTextures;
	public GameObject mesh;
	public Mesh meshObject;
	//Controller script
	private GameManager controller;
	// Use this for initialization
	void Start () {

		mesh.GetComponent<MeshFilter> ().mesh = meshObject;
		// Needs an object tagged GameController with a GameManager before SetTile runs.
		controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
		
		SetTile ();
		
	}

	//Gets the current level and associates the right tile
	void SetTile(){
		
		// Ranges don't overlap, so at most one branch runs; level 15 falls in 13–20 and gets
		// material 2, and levels above 60 keep their current material.
		if (controller.LevelID <= 6)
			mesh.renderer.material = WallTextures [0];

		if (controller.LevelID > 6 && controller.LevelID <= 12)
			mesh.renderer.material = WallTextures [1];

		if (controller.LevelID > 12 && controller.LevelID <= 20)
			mesh.renderer.material = WallTextures [2];

		if (controller.LevelID > 20 && controller.LevelID <= 26)
			mesh.renderer.material = WallTextures [3];

		if (controller.LevelID > 26 && controller.LevelID <= 32)
			mesh.renderer.material = WallTextures [4];
		
		if (controller.LevelID > 32 && controller.LevelID <= 40)
			mesh.renderer.material = WallTextures [5];

		if (controller.LevelID > 40 && controller.LevelID <= 46)
			mesh.renderer.material = WallTextures [6];

		if (controller.LevelID > 46 && controller.LevelID <= 52)
			mesh.renderer.material = WallTextures [7];

		if (controller.LevelID > 52 && controller.LevelID <= 60)
			mesh.renderer.material = WallTextures [8];

		
	}
	
}
