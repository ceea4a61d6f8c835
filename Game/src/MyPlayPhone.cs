/*
 * Initialises the MNDirect online service on Start, then shows its dashboard button and enables
 * its popups.
 */
using UnityEngine;
using PlayPhone.MultiNet;


public class MyPlayPhone : MonoBehaviour 
{
	
	void Start () 
	{		
		MNDirect.Init(0, "YOUR_GAME_SECRET");
		Debug.Log("Init run.");
		
		MNDirectButton.InitWithLocation(51);
		MNDirectButton.Show();
		
		MNDirectPopup.Init(15);
		MNDirectUIHelper.BindHostActivity();
		MNDirectPopup.SetActive(true);
	}
	
	
	void Update () 
	{
	}
}
