/*
 * Empty MonoBehaviour template whose Main override does nothing.
 */
using UnityEngine;

[System.Serializable]
public class J_EasyButtonTemplate : MonoBehaviour {
	
	#region common
	public override void  Main (){
	}
	#endregion
}
