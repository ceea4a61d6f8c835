/*
 * Translates Messenger events into the animation parameters of the base controller. Dive start and
 * completion flip Jump and DiveOver between 0 and 1. Tuck and Pike are held at 1 between their
 * starting and ending events. Leaving the Jump state broadcasts "PerformanceReady".
 */
using UnityEngine;

[AddComponentMenu("Sage/Game/SageLibraryFemale_GameController")]
public class SageLibraryFemale_GameController : SageLibraryFemale_BaseController
{
	private float totalFrontDiveTime;
	
	private bool jumpAnimationCompleted;
	

	public void Start()
	{
		// base.Start runs first, so the state hooks, including the overridden Jump exit, are
		// registered before any message can arrive.
		base.Start();
		Messenger.AddListener("DiveStarted",OnDiveStart);
		Messenger.AddListener("DiveCompleted",OnDiveComplete);
		Messenger.AddListener("TuckStarting",OnTuck);
		Messenger.AddListener("TuckEnding",OnTuckEnd);
		Messenger.AddListener("PikeStarting",OnPike);
		Messenger.AddListener("PikeEnding",OnPikeEnd);
		Messenger.AddListener("FeetFirstStarting",OnFeetFirst);
		Messenger.AddListener("DivePositionStarting",OnDivePositionStarted);

	}
	protected override void On_DefaultSM_JumpState_Exited()
	{
		Messenger.Broadcast("PerformanceReady");
	}

	private void OnFeetFirst()
	{
		FeetFirst = 1;	
	}
	
	private void OnDivePositionStarted()
	{
		// FeetFirst takes three values: 1 after FeetFirstStarting, -1 after DivePositionStarting,
		// and 0 after DiveCompleted.
		FeetFirst = -1;
	}
	

	private void OnTuck()
	{
		Tuck = 1;	
	}
	
	private void OnTuckEnd()
	{
		Tuck = 0;
	}

	private void OnPike()
	{
		Pike = 1;
	}
	
	private void OnPikeEnd()
	{
		Pike = 0;
	}

	private void OnDiveStart()
	{
		//somtimes this is popping back up to ready  so just recall it
		jumpAnimationCompleted = false;
		
		DiveOver = 0;
		Jump = 1;
	}


	private void OnDiveComplete()
	{
		Jump = 0;
		FeetFirst = 0;
		DiveOver = 1;
	}

	// Update is called once per frame
	public override void Update () 
	{
		base.Update();	
	}
	
}
