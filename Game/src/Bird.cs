/*
 * Alternates a bird between two animation clips at random intervals and hides it while a game
 * runs: GameStarted deactivates it and GameCompleted reactivates it.
 */
using UnityEngine;

public class Bird : MonoBehaviour {
	
	public float switchTimeMinimum;
	public float switchTimeMaximum;
	
	private float switchTime;
	private float elapsedTime;
	private bool flapping = true;
				
	void Start () {
		
		// Picks an interval uniformly between the minimum and the maximum; with minimum 2, maximum
		// 5 and Random.value 0.5 it is 3.5 seconds.
		switchTime = Random.value * (switchTimeMaximum - switchTimeMinimum) + switchTimeMinimum;
		animation.Play();
		
		Messenger.AddListener("GameStarted", OnGameStart);
		Messenger.AddListener("GameCompleted", OnGameComplete);
	}
	
	void OnGameStart ()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	void OnGameComplete ()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	void Update () {
		
		elapsedTime += Time.deltaTime;
		
		if (elapsedTime > switchTime)
		{
			elapsedTime = 0;
			
			switchTime = Random.value * (switchTimeMaximum - switchTimeMinimum) + switchTimeMinimum;
			
			if (flapping){
				flapping = false;	
			}
			else {
				flapping = true;	
			}
			
			if (flapping){
				animation.CrossFade("Glide");	
			}
			else {
				animation.CrossFade("Flap");	
			}
		}
	}
}
