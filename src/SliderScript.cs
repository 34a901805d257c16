using UnityEngine;

public class SliderScript : MonoBehaviour {
	/*
		Script that describes the Speed and Resistance GUI meters
		With a position and value conversion, he pawns the jauge graphic to
		the left or the right according to values during customization
	*/

	public float minValue;
	public float maxValue;
	public float minPos;
	public float maxPos;

	private float offset;
	private float jaugePos;

	//Setting the graph to the the position calculated by the offset value
	public void SetSlider(float value){
		// Linear map from value range to position range. Example: min 0, max 10, minPos -1, maxPos
		// 1, value 5 gives offset 0.5 and position 0. Equal min and max values divide by zero.
		offset = (value - minValue)/(maxValue - minValue);
		jaugePos = minPos + (maxPos - minPos) * offset;
		transform.localPosition = new Vector3(jaugePos, transform.localPosition.y, transform.localPosition.z);
	}

	//To test the offset value
	public string GetOffset(){
		return offset.ToString();
	}
}
