using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class customMeshLoader : MonoBehaviour {
	/*
		Script that's in charge of setting configuration for the characters during customization time
		Such as Body/Crou/Mehmaz placement for each type, Speed and Weight statistics for the final combination of the three,
		Price calculation and models settings: They're then saved and displayed in game.

		Also the settings and meshs used are called at the beginning whenever the wardrobe is launched
		And applied via a position reference in the scene, the type of the part and its ID.
	*/

	public Transform bodyPos;			//Three different positions for the three
	public Transform crouPos;			//different parts
	public Transform mehmazPos;
	public Transform parent;
	GameObject bodyMesh;				//GameObjects that refers to the parts to be customized
	GameObject crouMesh;
	GameObject mehmazMesh;

	public SliderScript speedSlider;	//Script that describes the behavior of the GUI Speed and
	public SliderScript weightSlider;	//Weight meters
	public TextMesh bonusText;			//Values that tells the player what are the weakness and
	public TextMesh weakText;			//Bonus he got for his actual combination
	public TextMesh priceText;			//Prices of the whole formation
	public TextMesh moneyIndicator;		//To display the money the player has

	public tk2dSprite saveBuyButton;	// Displaying the Buy/Save button


	int topMass;						//Mass of the actual combination
	int topSpeed;						//Speed of the actual combination

	int bodyID;		//ID of the saved body
	int crouID;		//ID of the saved crou
	int mehmazID;	//ID of the saved mehmaz

	int bodyPartID;		//Part ID of the saved body
	int crouPartID;		//Part ID of the saved crou
	int mehmazPartID;	//Part ID of the saved mehmaz

	public int crouSetID;
	public int mehmazSetID;
	public int bodySetID;

	int totalPrice;					//Total price of the player combination

	public GameObject saveButton;	//Game objects of GUI buttons in charge of
	public GameObject buyButton;	//Buying and saving combinations

	public GameObject[] BodyParts; // Three different arrays of game objects called at the beggining to set saved combination
	public GameObject[] CrouParts; // and to upadte new one what for the player changed
	public GameObject[] MehmazParts; // value.

	public Material[] BodyMaterials; // Materials applied to the parts as the player chooses them
	public Material[] CrouMaterials;
	public Material[] MehmazMaterials;

	public Mesh[] BodyMeshes; // Models of the body parts
	public Mesh[] CrouMeshes;
	public Mesh[] MehmazMeshes;

	public float rotatingSpeed;			//Speed of the trombiya rotation
	public int savedBody;				//Saved body part to identify in wardrobe menu once it's loaded
	public int savedCrou;				//Saved crou part to identify in wardrobe menu once it's loaded
	public int savedMehmaz;				//Saved mehmaz part to identify in wardrobe menu once it's loaded
	bool hasBought;						//Check if the player has bought the parts or not
	public bool hasGold;				//Check if a golden part has been chosen
	public bool hasSet;					//Check if the combination is on a part-set
	private List<Achievement> achQueue;	//Achievements waiting to be displayed
	private bool isShown = false;
	public GameObject achievementPanel;
	public TextMesh titleText;
	public Vector3 achievementFinalPosition;
	Vector3 achievementInitPosition;

	public AudioClip clickSound;
	public AudioClip buySound;
	public AudioClip errorSound;

	IEnumerator TriggerAchievement(){
		// Only the ID is used. The title is read from PlayerPrefs, not from the Achievement
		// object.
		titleText.text = PlayerPrefs.GetString("Ach_Title"+achQueue[0].GetID().ToString());
		isShown = true;
		iTween.MoveTo(achievementPanel, iTween.Hash(
			"position", achievementFinalPosition,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeOutBack));
		// The panel stays visible for 3.5 s after its 0.4 s slide-in. After the slide-out there is
		// a 2 s gap before the next one can start.
		yield return new WaitForSeconds(3.5f);
		
		iTween.MoveTo(achievementPanel, iTween.Hash(
			"position", achievementInitPosition,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(2.0f);
		// The entry is removed only after the panel is gone, so Listen cannot start the same one
		// twice while isShown is true.
		achQueue.RemoveAt(0);
		isShown = false;
	}

	private void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep; //We avoid the screen to go in screensaver mode
		// The panel's scene position becomes the hidden position it returns to.
		achievementInitPosition = achievementPanel.transform.position;
		achQueue = new List<Achievement>();
		// The parts must be instantiated before the buttons are refreshed, because SetColors reads
		// savedBody, savedCrou and savedMehmaz.
		InstantiateTrombiya();

		// Every achievement flag is set to 1 when it is queued, so each one is granted only once
		// per PlayerPrefs store.
		if(PlayerPrefs.GetInt("Achievement27") != 1){
			achQueue.Add(new Achievement(27, string.Empty, string.Empty, 0));
			PlayerPrefs.SetInt("Achievement27", 1);
		}

		GameObject[] allButtons;
		allButtons = GameObject.FindGameObjectsWithTag("PartButton");

		foreach(GameObject obj in allButtons){
			obj.GetComponent<ButtonScript>().SetColors(obj.GetComponent<ButtonScript>());
		}

		// Polls the queue every 2 seconds, so a newly queued achievement can wait up to 2 s to
		// appear.
		InvokeRepeating("Listen", 0f, 2f);
	}
	
	void Update(){
		// Rotation method to see every angle of the trombiya from the player
		transform.Rotate(Vector3.up * rotatingSpeed * Time.deltaTime);
		if(Input.GetKeyUp(KeyCode.F)){
			// Each F key release adds 400 to the stored money.
			GimmeMoney(400);
		}
	}

	private void Listen(){
		if(achQueue.Count > 0 && !isShown){
			StartCoroutine(TriggerAchievement());
		}
	}

	void InstantiateTrombiya(){
		//Instantiate the customized part if the PlayerPrefs value HAS the key or the default part is present
		if(PlayerPrefs.HasKey("BodyID")){
			// The saved index is used directly on the prefab array and is not range-checked. Only
			// the key being present is tested.
			bodyMesh = (GameObject)Instantiate(BodyParts[PlayerPrefs.GetInt("BodyID")], bodyPos.position, bodyPos.rotation);
			bodyMesh.transform.parent = parent;
			bodyID = PlayerPrefs.GetInt("BodyID");
			bodyPartID = bodyMesh.GetComponent<Part>().partID;
			savedBody = bodyPartID;
		}else{
			// With no saved key, index 0 is used and bodyID keeps its default of 0, which matches
			// the prefab.
			bodyMesh = (GameObject)Instantiate(BodyParts[0], bodyPos.position, bodyPos.rotation);
			bodyMesh.transform.parent = parent;
			bodyPartID = bodyMesh.GetComponent<Part>().partID;
			savedBody = bodyPartID;
		}
		

		if(PlayerPrefs.HasKey("CrouID")){
			crouMesh = (GameObject)Instantiate(CrouParts[PlayerPrefs.GetInt("CrouID")], crouPos.position, crouPos.rotation);
			crouMesh.transform.parent = parent;
			crouID = PlayerPrefs.GetInt("CrouID");
			crouPartID = crouMesh.GetComponent<Part>().partID;
			savedCrou = crouPartID;
		}else{
			crouMesh = (GameObject)Instantiate(CrouParts[0], crouPos.position, crouPos.rotation);
			crouMesh.transform.parent = parent;
			crouPartID = crouMesh.GetComponent<Part>().partID;
			savedCrou = crouPartID;
		}

		if(PlayerPrefs.HasKey("MehmazID")){
			mehmazMesh = (GameObject)Instantiate(MehmazParts[PlayerPrefs.GetInt("MehmazID")], mehmazPos.position, mehmazPos.rotation);
			mehmazMesh.transform.parent = parent;
			mehmazID = PlayerPrefs.GetInt("MehmazID");
			mehmazPartID = mehmazMesh.GetComponent<Part>().partID;
			savedMehmaz = mehmazPartID;
		}else{
			mehmazMesh = (GameObject)Instantiate(MehmazParts[0], mehmazPos.position, mehmazPos.rotation);
			mehmazMesh.transform.parent = parent;
			mehmazPartID = mehmazMesh.GetComponent<Part>().partID;
			savedMehmaz = mehmazPartID;
		}
		SetStats(); //Setting the Stats displayed BONUS WEAKNESS SPEED WEIGHT
	}

	//Setting mesh reference and their attributes in custimization mode
	public void SetMesh(string type, int id, TopFlags bonus, TopFlags weakness, int mass, int speed, int partID){
		SoundPlay(clickSound);
		if(type.Equals("Body")){
			Part body = bodyMesh.GetComponent<Part>();
			// Only the body swaps its mesh. Crou and mehmaz swap only their material, so their
			// shapes stay as instantiated.
			bodyMesh.GetComponentInChildren<MeshFilter>().mesh = BodyMeshes[id];
			bodyMesh.GetComponentInChildren<MeshRenderer>().material = BodyMaterials[id];
			body.bonusFlag = bonus;
			body.weaknessFlag = weakness;
			body.SetMass(mass);
			body.SetSpeed(speed);
			bodyID = id;
			bodyPartID = partID;
		}

		if(type.Equals("Crou")){
			Part crou = crouMesh.GetComponent<Part>();
			crouMesh.GetComponentInChildren<MeshRenderer>().material = CrouMaterials[id];
			crou.bonusFlag = bonus;
			crou.weaknessFlag = weakness;
			crou.SetMass(mass);
			crou.SetSpeed(speed);
			crouID = id;
			crouPartID = partID;
		}
	
		if(type.Equals("Mehmaz")){
			Part mehmaz = mehmazMesh.GetComponent<Part>();
			mehmazMesh.GetComponentInChildren<MeshRenderer>().material = MehmazMaterials[id];
			mehmaz.bonusFlag = bonus;
			mehmaz.weaknessFlag = weakness;
			mehmaz.SetMass(mass);
			mehmaz.SetSpeed(speed);
			mehmazID = id;
			mehmazPartID = partID;
		}
		SetStats(); //On refresh, we re-apply the statistics so they're accurate to the actual combination of the three parts
	}

	//Setting the GUI and define prices according to
	// attributes of the character and the player
	private void SetStats(){
		// The totals are sums of the three parts' stats, rounded to ints before the meters are
		// set. Example: 2.4 + 3.3 + 1.1 gives 7.
		topMass = Mathf.RoundToInt(mehmazMesh.GetComponent<Part>().GetMass() + crouMesh.GetComponent<Part>().GetMass() + bodyMesh.GetComponent<Part>().GetMass());
		topSpeed = Mathf.RoundToInt(mehmazMesh.GetComponent<Part>().GetSpeed() + crouMesh.GetComponent<Part>().GetSpeed() + bodyMesh.GetComponent<Part>().GetSpeed());
		speedSlider.SetSlider(topSpeed);
		weightSlider.SetSlider(topMass);

		// Assumes exactly three Part children, in index order. A fourth Part would be ignored and
		// fewer than three would throw.
		Part[] allParts = GetComponentsInChildren<Part>();
		
		// A bonus is shown only when all three parts share the same flag, meaning a complete set.
		if(allParts[0].bonusFlag.Equals(allParts[1].bonusFlag) && 
		   allParts[1].bonusFlag.Equals(allParts[2].bonusFlag)){
			
			if(allParts[0].bonusFlag == TopFlags.noBounce){
				bonusText.text = "+ Resiste au bumpers !";
			}
			if(allParts[0].bonusFlag == TopFlags.noMagnet){
				bonusText.text = "+ Resiste aux aimants !";
			}
			if(allParts[0].bonusFlag == TopFlags.noFall){
				bonusText.text = "+ Resiste aux scies !";
			}
			if(allParts[0].bonusFlag == TopFlags.disabled){
				bonusText.text = string.Empty;
			}
		}else{
			bonusText.text = "Completez un set \npour avoir un bonus.";
		}

		if(allParts[0].weaknessFlag.Equals(allParts[1].weaknessFlag) && 
		   allParts[1].weaknessFlag.Equals(allParts[2].weaknessFlag)){
			if(allParts[0].weaknessFlag == TopFlags.weakBounce){
				weakText.text = "- Sensible aux Bumpers !";
			}
			if(allParts[0].weaknessFlag == TopFlags.weakMagnet){
				weakText.text = "- Sensible aux aimants !";
			}
			if(allParts[0].weaknessFlag == TopFlags.disabled){
				weakText.text = string.Empty;
			}
		}else{
			// Unlike the bonus text, a mixed set shows no weakness hint at all.
			weakText.text = string.Empty;
		}

		moneyIndicator.text = PlayerPrefs.GetInt("Money").ToString(); //Displaying money
		SetBuySaveButton(); //Switching buttons Save/Buy
	}

	//Setting Started Scene and Player prefs id for body crou mehmaz
	public void SetSetting(){
		// If every selected part is owned, this saves the IDs and leaves the scene. Otherwise it
		// tries to buy the parts.
		if(CheckBuySave()){
			SoundPlay(clickSound);
			// Part 0 is always saved. Other parts are saved only if owned, which CheckBuySave has
			// already confirmed.
			if(bodyPartID == 0){
				PlayerPrefs.SetInt("BodyID", bodyID);
			}else if(bodyPartID != 0 && PlayerPrefs.GetInt("Part"+bodyPartID.ToString()) == 1){
				PlayerPrefs.SetInt("BodyID", bodyID);
			}

			if(crouPartID == 0){
				PlayerPrefs.SetInt("CrouID", crouID);
			}else if(crouPartID != 0 && PlayerPrefs.GetInt("Part"+crouPartID.ToString()) == 1){
				PlayerPrefs.SetInt("CrouID", crouID);
			}

			if(mehmazPartID == 0){
				PlayerPrefs.SetInt("MehmazID", mehmazID);
			}else if(mehmazPartID != 0 && PlayerPrefs.GetInt("Part"+mehmazPartID.ToString()) == 1){
				PlayerPrefs.SetInt("MehmazID", mehmazID);
			}

			Application.LoadLevel(PlayerPrefs.GetInt("LastSceneID"));
			return;
		}
		// totalPrice comes from the last AddPrice call. It is 0 if the last button selected was
		// owned, or if SetBuySaveButton last found everything owned.
		if(totalPrice <= PlayerPrefs.GetInt("Money")){
			Debug.Log("You have enough money, part are bought");	
			int playerMoney = PlayerPrefs.GetInt("Money");
			PlayerPrefs.SetInt("Money", playerMoney - totalPrice);
			
			SoundPlay(buySound);
			moneyIndicator.text = PlayerPrefs.GetInt("Money").ToString();
			// Only parts not yet owned are marked, so part 0 never gets a Part0 key.
			if(bodyPartID != 0 && PlayerPrefs.GetInt("Part"+bodyPartID.ToString()) == 0){
				PlayerPrefs.SetInt("Part" + bodyPartID.ToString(), 1);
			}

			if(crouPartID != 0 && PlayerPrefs.GetInt("Part"+crouPartID.ToString()) == 0){
				PlayerPrefs.SetInt("Part" + crouPartID.ToString(), 1);
			}

			if(mehmazPartID != 0 && PlayerPrefs.GetInt("Part"+mehmazPartID.ToString()) == 0){
				PlayerPrefs.SetInt("Part" + mehmazPartID.ToString(), 1);
			}

			// After the purchase every part is owned, so this switches the button to Save and
			// clears the price.
			SetBuySaveButton();
			GameObject[] allButtons;
			allButtons = GameObject.FindGameObjectsWithTag("PartButton");
			int totalOwned = 0, total = 0;

			foreach(GameObject obj in allButtons){
				total++;
				obj.GetComponent<ButtonScript>().SetColors(obj.GetComponent<ButtonScript>());
				if(obj.GetComponent<ButtonScript>().buttonState == StateType.Owned){
					totalOwned++;
				}
			}

			// Ownership is counted after the SetColors refresh, so it reflects the parts just
			// bought.
			if(totalOwned == total && PlayerPrefs.GetInt("Achievement30") != 1){
				achQueue.Add(new Achievement(30, string.Empty, string.Empty, 0));
				PlayerPrefs.SetInt("Achievement30", 1);
			}

			if(PlayerPrefs.GetInt("Achievement29") != 1 && hasGold){
				achQueue.Add(new Achievement(29, string.Empty, string.Empty, 0));
				PlayerPrefs.SetInt("Achievement29", 1);
			}

			if(PlayerPrefs.GetInt("Achievement26") != 1){
				Debug.Log("First Stuff, Mre7baaa");
				achQueue.Add(new Achievement(26, string.Empty, string.Empty, 0));
				PlayerPrefs.SetInt("Achievement26", 1);
			}

			// Set ID 0 means no set. Achievement 28 needs all three set IDs to be equal and
			// nonzero.
			if(PlayerPrefs.GetInt("Achievement28") != 1 && bodySetID != 0 &&
			   crouSetID == mehmazSetID && crouSetID == bodySetID){
				achQueue.Add(new Achievement(28, string.Empty, string.Empty, 0));
				PlayerPrefs.SetInt("Achievement28", 1);
			}

		}else{
			SoundPlay(errorSound);
			Debug.Log("Not Enough Money Dude");
		}
	}

	//Used to go back to the last closed menu, when the player clicks on the GUI back button during customization
	public void BackToLastScene(){
		SoundPlay(clickSound);
		Application.LoadLevel(PlayerPrefs.GetInt("LastSceneID"));
	}

	//Setting up values for a new loading
	private void InitGUI(){
		speedSlider.SetSlider(topSpeed);	//Setting initial values for Speed
		weightSlider.SetSlider(topMass);	//and for Weight
	}

	//Get the current part ID in focus
	public int GetPartID(ButtonType type){
		if(type == ButtonType.Body){
			return bodyPartID;
		}
		if(type == ButtonType.Crou){
			return crouPartID;
		}
		if(type == ButtonType.Mehmaz){
			return mehmazPartID;
		}
		// An unknown type returns 0, which is the ID of the always-owned default part.
		return 0;
	}

	//Check if the player could buy the part with the amount of money he got
	private bool CanBuy(){
		if(PlayerPrefs.GetInt("Money") >= totalPrice){
			return true;
		}
		return false;
	}

	//Setting the SAVE/BUY button in case player got super-charcater, saving it
	//Our even purchasing the stuff
	public void SetBuySaveButton(){
		// A missing key reads as 0, so an unpurchased part 0 would keep the Buy button shown.
		if(PlayerPrefs.GetInt("Part"+mehmazPartID.ToString()) == 1
		   && PlayerPrefs.GetInt("Part"+crouPartID.ToString()) == 1
		   && PlayerPrefs.GetInt("Part"+bodyPartID.ToString()) == 1){
			saveButton.SetActive(true);
			buyButton.SetActive(false);
			// Clearing totalPrice here means a later buy attempt charges nothing until AddPrice
			// runs again.
			totalPrice = 0;
			priceText.text = string.Empty;
		}else{
			saveButton.SetActive(false);
			buyButton.SetActive(true);
		}
	}

	//Check if it's save-able or not
	public bool CheckBuySave(){
		if(PlayerPrefs.GetInt("Part"+mehmazPartID.ToString()) == 1
		   && PlayerPrefs.GetInt("Part"+crouPartID.ToString()) == 1
		   && PlayerPrefs.GetInt("Part"+bodyPartID.ToString()) == 1){
			return true;
		}else{
			return false;
		}
	}

	//Once the player toggle the buttons, new prices are accounted and are
	//displayed by the text object of the GUI buy button
	public void AddPrice(){
		totalPrice = 0;
		GameObject[] allButtons;
		allButtons = GameObject.FindGameObjectsWithTag("PartButton");

		foreach(GameObject obj in allButtons){
			// A button counts only if it is locked and shows the selectedHolder background, which
			// presumably is the sprite set in onHoverSprite.
			if(obj.GetComponent<ButtonScript>().buttonState == StateType.Locked
			   && obj.GetComponent<ButtonScript>().backgroundSprite.spriteId == obj.GetComponent<ButtonScript>().backgroundSprite.GetSpriteIdByName("selectedHolder")){
				totalPrice += obj.GetComponent<ButtonScript>().price;

				// The text is never cleared here, so a 0 total leaves the previous price showing.
				if(totalPrice != 0){
					priceText.text = "- " + totalPrice.ToString();
				}
			}
		}
	}

	private void SoundPlay(AudioClip clip){
		// The click, buy and error sounds all go through this check, so turning off sound effects
		// mutes them all together.
		if(AudioSetup.hasSFX){
			audio.PlayOneShot(clip);
		}
	}

	private void GimmeMoney(int value){
		int playerMoney = PlayerPrefs.GetInt("Money");
		PlayerPrefs.SetInt("Money", playerMoney + value);
		moneyIndicator.text = PlayerPrefs.GetInt("Money").ToString();
	}
}
