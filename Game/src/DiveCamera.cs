/*
 * Aims the dive camera at the diver, following its height only during a dive. CharacterSet makes
 * the character's first grandchild both the default and the current target, DiveCrashed swaps in a
 * ragdoll transform, and DiveCompleted restores the default. FixedUpdate does nothing while the
 * target is at or below 3 units high.
 */
using UnityEngine;

public class DiveCamera : MonoBehaviour 
{
	public Transform mainTarget;
	public Transform target;
	private Transform newTarget;
	public bool diving = false;
	
	void Start () {
	
		Messenger.AddListener("DiveStarted", OnDiveStart);
		Messenger.AddListener("DiveCompleted", OnDiveComplete);
		Messenger.AddListener<Transform>("DiveCrashed", OnDiveCrash);
		Messenger.AddListener<Transform>("CharacterSet", OnCharacterSet);
	}
	
	void OnCharacterSet (Transform character)
	{
		mainTarget = character.GetChild(0).GetChild(0);
		target = character.GetChild(0).GetChild(0);
	}
	
	void OnDiveCrash (Transform ragdollTarget)
	{
		target = ragdollTarget;
	}
	
	void OnDiveStart ()
	{
		diving = true;
	}
	
	void OnDiveComplete ()
	{
		diving = false;
		target = mainTarget;
	}
	
	void FixedUpdate () 
	{
		if (target == null)
		{
			return;	
		}
		
		if (target.position.y > 3 && diving)
		{
			Vector3 newPosition = new Vector3(transform.position.x, target.position.y, transform.position.z);
			// Only the height is followed: x and z stay fixed, and each step closes 3 times
			// deltaTime of the vertical gap.
			transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * 3);
			transform.LookAt(target);
		}
		else if (target.position.y > 3)
		{
			transform.LookAt(target);	
		}
	}
}
