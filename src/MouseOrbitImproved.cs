using UnityEngine;

/// <summary>
/// The camera follows target, and its pitch is driven by accelerometer tilt.
/// </summary>
[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour {

	
	/*==Controll Vars==*/
	public float xMinLimit;
	public float xMaxLimit;
	public Transform target;
	public float distance = 5.0f;
	public float xSpeed = 120.0f;
   	public float ySpeed = 120.0f;
	public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float distanceMin = .5f;
    public float distanceMax = 15f;

	private float x = 0.0f;
	private float y = 0.0f;
	

	/*==Gyroscope Vars==*/

	// Update rate for the accelerometer in seconds
    public float AccelerometerUpdateInterval = 1.0f / 50.0f;
    // Low pass filter cutoff frequency in Hz
	// 0 indicates the original data is passed
    public float LowPassKernelWidthInSeconds = 0.5f;
    
	private float LowPassFilterFactor;
	
    private Vector3 lowPassValue;
	private float lastAngle;
	private Vector3 angles;

	private GameManager controller;

	// Apply low-pass filter to accelerometer values.
    // Low pass filters pass low frequency signals, while dampening higher frequency signals.
    // This will smooth out some of the jerkiness that we get from sudden changes in the accelerometer.
    Vector3 LowPassFilterAccelerometer()
    {
        lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LowPassFilterFactor);
        return lowPassValue;
    }

	// Use this for initialization
	void Start () {

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//Affectations
		controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
		InitTarget(target);

		// Set the accelerometer update frequency (20Hz default)
		AccelerometerUpdateInterval = 1.0f / 50.0f;
		// Lerp weight per sample. 0.02 / 0.5 = 0.04, so each call moves the filtered value 4%
		// toward the new reading.
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		lowPassValue = Input.acceleration;
		angles = transform.eulerAngles;
		x = angles.y;
	    y = angles.x;

	
	}

	// MAIN
	
	void Update () {		
		
		if (controller.GetState() != GameState.isPaused)
		{
			if (target)
			{
				//Gryro Controll
				Vector3 accelerometer = Input.acceleration;
				// Readings longer than 1 are scaled to unit length.
				if (accelerometer.sqrMagnitude > 1)
				accelerometer.Normalize();
				// Tilt within 0.2 either way is a dead zone, where x eases back toward the
				// starting yaw.
				if(accelerometer.x > 0.2f || accelerometer.x < -0.2f)
				x = accelerometer.x * xSpeed * 0.02f;
				else x = Mathf.Lerp(x, angles.y,2f*Time.deltaTime);

				// Pitch moves by the raw reading minus the filtered one, so steady tilt adds
				// nothing. Example: raw 0.5, filtered 0.3 and ySpeed 120 lower y by 0.48 degrees.
				if (accelerometer.y != 0)
				y-= (accelerometer.y - LowPassFilterAccelerometer().y) * ySpeed * 0.02f;

				y = ClampAngle(y, yMinLimit, yMaxLimit);
				x = ClampAngle(x, xMinLimit, xMaxLimit);

				Quaternion rotation = Quaternion.Euler(y, 0, 0);
		  
				distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel")*5, distanceMin, distanceMax);
		
				RaycastHit hit;
				if (Physics.Linecast (target.position, transform.position, out hit)){
					// When something lies between the target and the camera, the stored distance
					// shrinks by the hit distance, kept within its limits.
					distance = Mathf.Clamp(distance - hit.distance, distanceMin, distanceMax);
				}
				Vector3 negDistance = new Vector3 (0.0f, 0.0f, -distance);
				Vector3 position = rotation * negDistance + target.position;
			
				transform.rotation = rotation;
				transform.position = position;
			}
		}

	}//End of Update()

	/// <summary>
	/// Wraps only one turn before clamping. For example, -400 becomes -40, while -800 stays below
	/// -360 and is clamped to min.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {
	if (angle < -360)
		angle += 360;
	if (angle > 360)
		angle -= 360;			
	return Mathf.Clamp (angle, min, max);
}//End of ClampAngle()
	
	void InitTarget(Transform t)
	{
		//Calculs pour placer la target selon le W et H d'écran
		Vector3 startPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2,Screen.height/2,0));
		// The target sits at the screen centre's world x, at height 1 and z 0.
		t.position = new Vector3(startPos.x,1,0);

	}//End of InitTarget()


}//END OF CLASS
