/*
 * Drives one part button of the wardrobe. On load, and whenever it is repainted, it reads the
 * PlayerPrefs key "Part" plus partID, where 1 means bought and part ID 0 counts as owned even
 * without a key, and shows either the owned mark or the price. Clicking applies the part through
 * the player's customMeshLoader and then repaints every button of the same slot with SetColors.
 * Last, it asks the controller to re-sum the prices and switch its Buy/Save button. Background
 * sprites mark the slot's saved part and the part currently worn.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour {
	/*
		Script for a part button of the wardrobe menu
		It shows whether the part is owned or locked, its price,
		and applies the part to the character when clicked
	*/

	private customMeshLoader controller;
	public ButtonType buttonType;
	public StateType buttonState;
	/// <summary>
	/// Index into the controller's mesh and material arrays for this button's slot.
	/// </summary>
	public int objectID;
	/// <summary>
	/// Suffix of the ownership key; the controller's current and saved part IDs are compared
	/// against it.
	/// </summary>
	public int partID;
	public tk2dSprite backgroundSprite;
	public tk2dSprite thumbSprite;
	public string lockedSpriteName;
	public string savedBackground;
	public string unlockedSpriteName;
	public string onHoverSprite;
	public string onReleaseSprite;
	public bool isGolden;
	/// <summary>
	/// Copied to the controller on click; SetSetting grants achievement 28 when all three slots
	/// share the same nonzero set ID.
	/// </summary>
	public int setID;
	/// <summary>
	/// Added to the controller's total by AddPrice only while this button is locked and its
	/// background is the "selectedHolder" sprite.
	/// </summary>
	public int price;
	public TextMesh priceText;
	public int mass;
	public int speed;
	public TopFlags bonusFlag;
	public TopFlags weakFlag;
	public GameObject priceObject;
	public GameObject ownedSprite;
	private GameObject player;

	private void Awake(){
		player = GameObject.FindGameObjectWithTag("Player");
		controller = player.GetComponent<customMeshLoader>();

		// GetInt returns 0 for a missing key, so a part never bought takes this branch.
		if(PlayerPrefs.GetInt("Part"+partID.ToString()) == 0){
			if(partID != 0){
				buttonState = StateType.Locked;
				ownedSprite.SetActive(false);
				priceObject.SetActive(true);
				priceObject.transform.parent.gameObject.SetActive(true);
				thumbSprite.SetSprite(lockedSpriteName);
				priceText.text = price.ToString();
			}else{
				buttonState = StateType.Owned;
				priceObject.SetActive(false);
				priceObject.transform.parent.gameObject.SetActive(false);
				ownedSprite.SetActive(true);
				thumbSprite.SetSprite(unlockedSpriteName);
			}
		}

		if(PlayerPrefs.GetInt("Part"+partID.ToString()) == 1){
			buttonState = StateType.Owned;
			priceObject.SetActive(false);
			priceObject.transform.parent.gameObject.SetActive(false);
			ownedSprite.SetActive(true);
			thumbSprite.SetSprite(unlockedSpriteName);
		}

		// Awake runs before the controller's Start, so its private part IDs are still 0 here;
		// Start then calls SetColors on every button, which repaints these backgrounds.
		if(partID == controller.GetPartID(buttonType)){
			backgroundSprite.SetSprite(onHoverSprite);
		}
	}

	private void OnMouseUpAsButton(){
		// Applied first so the controller's current part ID and stats change before the buttons
		// repaint and AddPrice sums the prices.
		SetMesh(buttonType, objectID, bonusFlag, weakFlag);
		GameObject[] allButtons;
		allButtons = GameObject.FindGameObjectsWithTag("PartButton");

		foreach(GameObject obj in allButtons){
			if(obj.GetComponent<ButtonScript>().buttonType == buttonType){
				obj.GetComponent<ButtonScript>().SetColors(obj.GetComponent<ButtonScript>());
			}
		}

		backgroundSprite.SetSprite(onHoverSprite);
		controller.AddPrice();
		controller.SetBuySaveButton();
	}

	private void InitState(){
		if(PlayerPrefs.HasKey("Part"+objectID.ToString())){
			if(PlayerPrefs.GetInt("Part"+objectID.ToString()) == 1){
				buttonState = StateType.Owned;
			}else{
				buttonState = StateType.Locked;
			}
		}
	}

	//Applying the part of this button to the character
	private void SetMesh(ButtonType type, int id, TopFlags bonus, TopFlags weakness){
		if(type == ButtonType.Body){
			player.GetComponent<customMeshLoader>().bodySetID = setID;
			player.GetComponent<customMeshLoader>().SetMesh("Body", objectID, bonus, weakness, mass, speed, partID);
		}

		if(type == ButtonType.Crou){
			player.GetComponent<customMeshLoader>().crouSetID = setID;
			player.GetComponent<customMeshLoader>().SetMesh("Crou", objectID, bonus, weakness, mass, speed, partID);
		}

		if(type == ButtonType.Mehmaz){
			player.GetComponent<customMeshLoader>().mehmazSetID = setID;
			player.GetComponent<customMeshLoader>().SetMesh("Mehmaz", objectID, bonus, weakness, mass, speed, partID);
		}

		// The controller's flag is only ever set to true, so picking a golden part once keeps it
		// set for the achievement 29 check in SetSetting.
		if(isGolden){
			player.GetComponent<customMeshLoader>().hasGold = true;
		}
	}

	//Refreshing the owned/locked state and the background of a button
	public void SetColors(ButtonScript obj){
		if(PlayerPrefs.GetInt("Part"+obj.partID.ToString()) == 0){
			if(partID != 0){
				obj.buttonState = StateType.Locked;
				obj.ownedSprite.SetActive(false);
				obj.priceObject.SetActive(true);
				obj.priceObject.transform.parent.gameObject.SetActive(true);
				obj.priceText.text = price.ToString();
				obj.thumbSprite.SetSprite(obj.lockedSpriteName);
			}else{
				obj.buttonState = StateType.Owned;
				obj.priceObject.SetActive(false);
				obj.priceObject.transform.parent.gameObject.SetActive(false);
				obj.ownedSprite.SetActive(true);
				obj.thumbSprite.SetSprite(obj.unlockedSpriteName);
			}
		}

		if(PlayerPrefs.GetInt("Part"+obj.partID.ToString()) == 1){
			obj.buttonState = StateType.Owned;
			obj.priceObject.SetActive(false);
			obj.priceObject.transform.parent.gameObject.SetActive(false);
			obj.ownedSprite.SetActive(true);
			obj.thumbSprite.SetSprite(unlockedSpriteName);
		}

		// A part matching the combination loaded at start (savedBody and the like) gets the saved
		// background; any other part gets the plain release sprite.
		if(obj.buttonType == ButtonType.Body && obj.partID == controller.savedBody){
			obj.backgroundSprite.SetSprite(savedBackground);
		}else if(obj.buttonType == ButtonType.Crou && obj.partID == controller.savedCrou){
			obj.backgroundSprite.SetSprite(savedBackground);
		}else if(obj.buttonType == ButtonType.Mehmaz && obj.partID == controller.savedMehmaz){
			obj.backgroundSprite.SetSprite(savedBackground);
		}else{
			obj.backgroundSprite.SetSprite(onReleaseSprite);
		}

		if(controller != null && partID == controller.GetPartID(buttonType)){
			obj.backgroundSprite.SetSprite(onHoverSprite);
		}
	}
}
