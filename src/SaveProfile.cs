using UnityEngine;

public class SaveProfile : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
        // Saves the profile as soon as this object starts, with all flags set.
        BriraVel.Profile.GetInstance().SaveProfile(true, true, true, true);
	}

}
