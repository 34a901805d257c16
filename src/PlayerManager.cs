using UnityEngine;

/// <summary>
/// The spinning top in a level (tag Player). MeshLoader adds the parts' speed to defaultSpeed and
/// sets the set flags; the launch gauge multiplies defaultSpeed.
/// </summary>
public class PlayerManager : MonoBehaviour {

	public float defaultSpeed;
	public bool unTouched = true;
	// Set flags: 1 for a full bonus set, -1 for a full weakness set, 0 otherwise.
	public int Bounce, Magnet, Fall;

	public void SetFlag(string flag, int value){
		if(flag.Equals("Bounce")){
			Bounce = value;
		}
		if(flag.Equals("Magnet")){
			Magnet = value;
		}
		if(flag.Equals("Fall")){
			Fall = value;
		}
	}
}
