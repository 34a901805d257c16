/*
 * Drives the launch gauge that sets the player's starting speed. GetOffset turns the handle's
 * local x, kept between xMin and xMax, into a 0-to-1 fraction. Releasing Space or the touch, or
 * holding the touch for two seconds, ends the slide. The fraction is then floored at 0.3,
 * multiplies the PlayerManager's defaultSpeed, is passed to GameManager.SetOffset, starts play and
 * hides the gauge's parent. On level 0 the gauge is skipped and the fraction is 1.
 */
using UnityEngine;
using System.Collections;

public class JaugeScript : MonoBehaviour {

	public float xMin;
	public float xMax;
	private Vector3 initPosition;
	private GameManager controller;
    public tk2dUIMask DepthMask;
    private Vector3 maskInitPos;
    public Vector3 finalPosition;
    //JaugeSlider Vars//////////
    private float offset;
	private Vector3 jaugePos;
	private bool isSliding;
	private float slideTimer;

	private GameObject parent;
    private Vector3 initScale;
    //Sounds Vars//////////
    public AudioClip whoosh;
    public AudioClip sliderSound;

	public float GetOffset()
	{
		// For example, xMin 0, xMax 10 and the handle at 7 give 0.7; if xMin equals xMax this
		// divides by zero.
		offset = (jaugePos.x-xMin)/(xMax-xMin);
		return offset;
	}
	void Awake () {
        initScale = transform.localScale;
        controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent <GameManager> ();

		slideTimer = 0f;
		isSliding = false;
		parent = transform.parent.gameObject;
		jaugePos = transform.localPosition;
        maskInitPos = DepthMask.transform.localPosition;
        initPosition = transform.parent.transform.position;
	
	}
	
	// Update is called once per frame
	void Update () {

		// Clamping happens before the position is applied, so the Space increment below only shows
		// on the next frame.
		jaugePos.x = Mathf.Clamp(jaugePos.x,xMin,xMax);
		transform.localPosition = jaugePos;

		if (Input.GetKey(KeyCode.Space))
		{
			// Holding Space moves the handle toward xMax at 10 units per second.
			jaugePos.x+=10f*Time.deltaTime;
		}
		if(Input.GetKeyUp(KeyCode.Space))
		{
            // Read before jaugePos is reset to xMin below; read after the reset, it would always
            // be 0 and then floored to 0.3.
            offset = GetOffset();
            if(offset <= 0.3f)
            {
                offset = 0.3f;
            }
			controller.SetState(GameState.isPlaying);
			jaugePos.x = xMin;
			// defaultSpeed is multiplied, not replaced, so it scales whatever value it held; for
			// example 10 times 0.5 gives 5.
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().defaultSpeed *= offset;
			controller.SetOffset(offset);
			parent.SetActive(false);
		}
	}
	
	void On_TouchStart(Gesture gesture)
	{
        if (gesture.pickObject == this.gameObject && !isSliding)
		{
            isSliding = true;
            audio.clip = sliderSound;
            audio.Play();
            
		}
	}

    void On_TouchDown(Gesture gesture)
    {
        if (gesture.pickObject == this.gameObject && isSliding)
        {   
            // While the touch is held, the handle grows toward 1.5 times its size, and both the
            // handle and the depth mask follow the horizontal drag.
            transform.localScale = Vector3.Lerp(transform.localScale,initScale*1.5f,5f*Time.deltaTime);
            jaugePos.x += gesture.deltaPosition.x * 1.5f * Time.deltaTime;
            DepthMask.transform.Translate(gesture.deltaPosition.x*1.5f*Time.deltaTime, 0f, 0f);
            slideTimer += Time.deltaTime;
            // After 2 seconds of holding, the slide ends by itself as if the touch had been
            // released.
            if (slideTimer >= 2f)
            {
                StartCoroutine(TweenBarDown());        
            }
        }
 
    }
	void On_TouchUp(Gesture gesture)
	{
		if (gesture.pickObject == this.gameObject && isSliding)
		{
            audio.Stop();
            audio.clip = null;
			StartCoroutine(TweenBarDown());        
		}	
	}

	public IEnumerator TweenBarUp()
	{
        // Level 0 has no gauge, so play starts at full speed (offset 1) with no tween.
        if (controller.LevelID == 0)
        {
            slideTimer = 0f;
            offset = 1f;
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().SetState(GameState.isPlaying);
            jaugePos.x = xMin;
            DepthMask.transform.localPosition = maskInitPos;
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().defaultSpeed *= offset;
            controller.SetOffset(offset);
            isSliding = false;
            parent.SetActive(false);
            yield return null;
            
        }
        else
        {
            controller.SoundPlay(whoosh);
            iTween.MoveTo(transform.parent.gameObject, iTween.Hash("position", finalPosition, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            yield  return new WaitForSeconds(0.5f);
        }	
		
	}

	public IEnumerator TweenBarDown()
	{
        Debug.Log("Bar Down");
	if(controller.LevelID == 0)
	{
		
			slideTimer = 0f;
			offset = 1f;
			GameObject.FindGameObjectWithTag("GameController").GetComponent <GameManager>().SetState(GameState.isPlaying);
			jaugePos.x = xMin;
            DepthMask.transform.localPosition = maskInitPos;
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().defaultSpeed*=offset;
			controller.SetOffset(offset);
            isSliding = false;
			parent.SetActive(false);
			yield return null;
	}
	else
	{
        Debug.Log("Bar Down");
        transform.localScale = initScale;
		iTween.MoveTo(transform.parent.gameObject,iTween.Hash("position",initPosition,"time",0.5f,"easetype",iTween.EaseType.easeInBack));
        slideTimer = 0f;
        // Read before the reset to xMin. Values of 0.3 or below count toward MinSpeedAch and are
        // floored to 0.3. Values of 0.9 or above count toward MaxSpeedAch; for example 0.95 adds
        // one to MaxSpeedAch and is used unchanged.
        offset = GetOffset();
        if (offset <= 0.3f)
        {
            offset = 0.3f;
            PlayerPrefs.SetInt("MinSpeedAch", PlayerPrefs.GetInt("MinSpeedAch") + 1);
        }
        if (offset >= 0.9f)
        {
            PlayerPrefs.SetInt("MaxSpeedAch", PlayerPrefs.GetInt("MaxSpeedAch") + 1);
        }

        GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().SetState(GameState.isPlaying);
        jaugePos.x = xMin;
        DepthMask.transform.localPosition = maskInitPos;
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().defaultSpeed *= offset;
        controller.SetOffset(offset);
        isSliding = false;
        parent.SetActive(false);
        yield return null;
        	
	}
		
	}

}
