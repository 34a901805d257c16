/*
 * Holds one piece's mass, speed, bonus flag and weakness flag behind plain getters and setters;
 * MeshLoader sums each piece's mass and speed and counts the flags.
 */
using UnityEngine;
public class Part : MonoBehaviour {

    public int partID;
    public float objectMass;
    public float objectSpeed;
    public TopFlags bonusFlag;
    public TopFlags weaknessFlag;

	void Start () {
	}
    
    public float GetMass()
    {
        return objectMass;
    }

    public float GetSpeed()
    {
        return objectSpeed;
    }

    public void SetMass(float value)
    {
        objectMass=value;
    }

    public void SetSpeed(float value)
    {
        objectSpeed=value;
    }
    public TopFlags getBonusFlag()
    {
        return bonusFlag;
    }

    public TopFlags getWeaknessFlag()
    {
        return weaknessFlag;
    }
}
