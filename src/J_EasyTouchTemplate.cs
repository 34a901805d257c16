/*
 * Empty MonoBehaviour template with a Main override that does nothing.
 */
using UnityEngine;

[System.Serializable]
public class J_EasyTouchTemplate : MonoBehaviour {

	#region common

	public override void  Main (){
	}
	
	#endregion
}
