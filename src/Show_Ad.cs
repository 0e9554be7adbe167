/*
 * Turns the black screen object on, calls Ad.ShowInterstitial, then hides the screen again 0.7
 * seconds later through Invoke.
 */
using UnityEngine;

public class Show_Ad : MonoBehaviour {
	public GameObject Black_Screen;
	// Use this for initialization
	void Awake () {
	
		Black_Screen.SetActive (true);
		Ad.ShowInterstitial ();

		Invoke ("Disable_Black_Screen", 0.7f);

	}

	void Disable_Black_Screen(){
		Black_Screen.SetActive (false);
	}
	

}
