/*
 * Empty MonoBehaviour template; its Main override has no body.
 */
using UnityEngine;

[System.Serializable]
public class J_EasyJoystickTemplate : MonoBehaviour {
	
	#region common
	public override void  Main (){
	}

	#endregion
}
