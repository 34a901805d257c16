/*
 * A spinning pickup that, when the player touches it, adds one multiplier to GameManager, spawns a
 * feedback object, increments "MultipliersNbr" (which achievement 19 reads) and hides itself.
 * Desactivate and Activate toggle the collider and all child renderers instead of destroying the
 * object, so it can be shown again.
 */
using UnityEngine;

public class CollectibleScript : MonoBehaviour
{
    private GameManager controller;
    private bool isAlive;
    public Transform meshTransform;
    public GameObject feedbackObject;

    public float rotationSpeed;

    public bool GetIsAlive()
    {
        return isAlive;
    }

    private void Start()
    {
        this.isAlive = true;
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }

    private void Update()
    {
        // rotationSpeed is in degrees per second around the local Y axis. Multiplying by deltaTime
        // keeps the spin speed the same at any frame rate.
        meshTransform.localRotation *= Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0);
    }

	private void OnTriggerEnter (Collider col) 
    {
	    if (col.gameObject.tag == "Player")
	    {
            controller.SetMultipliers(controller.GetMultipliers() + 1);
            Instantiate(feedbackObject, transform.position, transform.rotation);
            PlayerPrefs.SetInt("MultipliersNbr", PlayerPrefs.GetInt("MultipliersNbr") + 1);
            // Turning off the collider here means the trigger cannot fire again until Activate.
            Desactivate();

        }
	}

    public void Desactivate()
    {
        isAlive = false;
        this.collider.enabled = false;
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i <= renderers.Length - 1; i++)
        {
            renderers[i].enabled = false;
        }
    }

    public void Activate()
    {
        // Returns early when already alive, so repeated calls do not repeat the work.
        if (isAlive)
        {
            return;
        }
        isAlive = true;
        this.collider.enabled = true;
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i <= renderers.Length - 1; i++)
        {
            renderers[i].enabled = true;
        }
    }
}
