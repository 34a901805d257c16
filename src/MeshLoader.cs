/*
 * Assembles the player object from three saved pieces, body, crou and mehmaz, then derives its
 * stats from them. Each piece's prefab is picked by the index saved under BodyID, CrouID or
 * MehmazID, or index 0 when none is saved, and is placed under parent. InitStats then reads every
 * Part component in this object's hierarchy. It adds their masses to the rigidbody and their
 * speeds to PlayerManager, and turns matching bonus or weakness flags into PlayerManager flags.
 */
using UnityEngine;

public class MeshLoader : MonoBehaviour {

    //Object Position

    public Transform bodyPos, crouPos, mehmazPos,parent;

    //Object Arrays

    public GameObject[] BodyParts, CrouParts, MehmazParts;

    //Stats Coumputing Variables

    private int bounceFlag,magnetFlag, fallFlag; //Flags Pour la meilleur liste déroulante du monde: -3 pour Weak, +3 pour Bonus

    private GameManager controller;

    // Use this for initialization

	void Start () {

        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();

        InstantiateTrombiya();

	}

    void InstantiateTrombiya()
    {
        //Loading Body Part

        if (PlayerPrefs.HasKey("BodyID"))
        {
            // The saved index is used as is, so it must lie within the BodyParts array; the same
            // holds for the other two arrays.
            GameObject body = (GameObject)Instantiate(BodyParts[PlayerPrefs.GetInt("BodyID")],
                bodyPos.position, bodyPos.rotation);
            body.transform.parent = parent;
        }
        else
        {
            GameObject body = (GameObject)Instantiate(BodyParts[0],
                bodyPos.position, bodyPos.rotation);
            body.transform.parent = parent;
        }

        //Loading Crou Part
        if (PlayerPrefs.HasKey("CrouID"))
        {
            GameObject crou = (GameObject)Instantiate(CrouParts[PlayerPrefs.GetInt("CrouID")],
                crouPos.position, crouPos.rotation);
            crou.transform.parent = parent;
        }
        else
        {
            GameObject crou = (GameObject)Instantiate(CrouParts[0],
                crouPos.position, crouPos.rotation);
            crou.transform.parent = parent;
        }

        //Loading Mehmaz Part
        if (PlayerPrefs.HasKey("MehmazID"))
        {
            GameObject mehmaz = (GameObject)Instantiate(MehmazParts[PlayerPrefs.GetInt("MehmazID")],
                mehmazPos.position, mehmazPos.rotation);
            mehmaz.transform.parent = parent;
        }
        else
        {
            GameObject mehmaz = (GameObject)Instantiate(MehmazParts[0],
                mehmazPos.position, mehmazPos.rotation);
            mehmaz.transform.parent =parent;
        }

        InitStats();
    }
    void InitStats()
    {
        // Parts are found only if parent lies within this object's hierarchy, since
        // GetComponentsInChildren searches this object and its descendants.
        Part[] parts = this.GetComponentsInChildren<Part>();

        foreach (Part i in parts)
        {
            // Masses are added to the rigidbody's existing mass, so the mass set in the scene acts
            // as a base value.
            this.rigidbody.mass += i.GetMass();

            // While the duplicator is active, part speeds are not added to defaultSpeed.
            if (controller.GetDuplicator() == false)
            {
                this.gameObject.GetComponent<PlayerManager>().defaultSpeed += i.GetSpeed();
            }

            //Bounce Flag
            if (i.bonusFlag == TopFlags.noBounce)
            {
                bounceFlag ++;  
            }
            if (i.weaknessFlag == TopFlags.weakBounce)
            {
                bounceFlag --;  
            }

            //Fall Flag
            if (i.bonusFlag == TopFlags.noFall)
            {              
                fallFlag++;                
            }

            //Magnet Flag
            if (i.bonusFlag == TopFlags.noMagnet)
            {
                magnetFlag ++;   
            }

            if (i.weaknessFlag == TopFlags.weakMagnet)
            {
                magnetFlag --;   
            }
        }

        Debug.Log("Chain Flag: " + fallFlag);

        // A flag is set only at exactly 3 or -3, which with three loaded pieces means all three
        // agree. For example, two noBounce parts and one weakBounce part give 1, and nothing is
        // set.
        if (bounceFlag == 3)
        {
            this.gameObject.GetComponent<PlayerManager>().SetFlag("Bounce", 1);
        }
        if (bounceFlag == -3)
        {
            this.gameObject.GetComponent<PlayerManager>().SetFlag("Bounce", -1);
        }

        if (magnetFlag == 3)
        {
            this.gameObject.GetComponent<PlayerManager>().SetFlag("Magnet", 1);
        }

        if (magnetFlag == -3)
        {
            this.gameObject.GetComponent<PlayerManager>().SetFlag("Magnet", -1);
        }

        // Fall has no weakness case, so only its bonus can be set.
        if (fallFlag == 3)
        {
            this.gameObject.GetComponent<PlayerManager>().SetFlag("Fall", 1);
        }

    }

}//End
